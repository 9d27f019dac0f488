/*
 * Receives IdentityServer events and writes a debug log line for token issuance successes and
 * failures, naming the client. Every other event is ignored, and nothing is persisted anywhere.
 */
using System;
using System.Threading.Tasks;
using IdentityServer4.Events;
using IdentityServer4.Services;
using Microsoft.Extensions.Logging;

namespace IdentityServer
{
    public class EventSink : IEventSink
    {
        private readonly ILogger _logger;

        public EventSink(ILogger<EventSink> logger)
        {
            _logger = logger;
        }

        public Task PersistAsync(Event evt)
        {
            // The id decides which event type the event is cast to before its client name is read.
            if (evt.Id.Equals(2000))
            {
                var tokenIssuedSuccessEvent = evt as TokenIssuedSuccessEvent;
                _logger.LogDebug($"Successfully issued token for: {tokenIssuedSuccessEvent.ClientName}");
            }
            else if (evt.Id.Equals(2001))
            {
                var tokenIssuedFailureEvent = evt as TokenIssuedFailureEvent;
                _logger.LogDebug($"Failed to issue token for: {tokenIssuedFailureEvent.ClientName}");
            }
            // All work above is synchronous, so an already completed task is returned.
            return Task.CompletedTask;
        }
    }
}
