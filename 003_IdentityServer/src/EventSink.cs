using System.Threading.Tasks;
using IdentityServer4.Events;
using IdentityServer4.Services;

namespace IdentityServer
{
    public class EventSink : IEventSink
    {
        public Task PersistAsync(Event evt)
        {
            return null;
        }
    }
}
