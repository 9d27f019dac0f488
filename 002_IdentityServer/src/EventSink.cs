using Serilog;
using IdentityServer4.Events;
using IdentityServer4.Models;
using IdentityServer4.Services;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace IdentityServer;

/// <summary>
/// Event sink that redirects writing to an EventSink to a standard <see cref="ILogger"/>.
/// </summary>
public class EventSink : IEventSink
{
    /// <summary>
    /// Writes every event through the static Serilog logger at Information level, so no event is
    /// kept in a store.
    /// </summary>
    public Task PersistAsync(Event evt)
    {
        Log.Information("Logging event {Event}", evt.ToString());

        return Task.CompletedTask;
    }
}
