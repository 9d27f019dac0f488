/*
 * Accepts every IdentityServer event and discards it, finishing at once without storing anything.
 */
namespace IdentityServer
{
    using System.Threading.Tasks;
    using IdentityServer4.Events;
    using IdentityServer4.Services;

    public class EventSink : IEventSink
    {
        public Task PersistAsync(Event evt) => Task.CompletedTask;
    }
}
