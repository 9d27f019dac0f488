// Stand-in for IdentityServer4 4.x (not served here): services, events and extensions that the program uses.
using System.Security.Claims;
using System.Threading.Tasks;
using IdentityServer4.Events;
using IdentityServer4.Models;
using Microsoft.AspNetCore.Http;

namespace IdentityServer4.Services
{
    public interface IProfileService
    {
        Task GetProfileDataAsync(ProfileDataRequestContext context);

        Task IsActiveAsync(IsActiveContext context);
    }

    public interface IEventSink
    {
        Task PersistAsync(Event evt);
    }

    public interface IIdentityServerInteractionService
    {
        Task<ErrorMessage> GetErrorContextAsync(string errorId);
    }

    /// <summary>
    /// Error contexts are written by the authorize endpoint, which this stand-in does not have, so
    /// no error id is ever known.
    /// </summary>
    internal class DefaultIdentityServerInteractionService : IIdentityServerInteractionService
    {
        public Task<ErrorMessage> GetErrorContextAsync(string errorId) => Task.FromResult<ErrorMessage>(null);
    }
}

namespace IdentityServer4.Events
{
    public abstract class Event
    {
        protected Event(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; }
        public string Name { get; }

        /// <summary>
        /// IdentityServer4's Event.ToString gives the event serialized as JSON, while this stub
        /// gives only the name and id.
        /// </summary>
        public override string ToString() => $"{Name} ({Id})";
    }

    public class TokenIssuedSuccessEvent : Event
    {
        public TokenIssuedSuccessEvent(string clientId, string clientName, string subjectId) : base(2000, "Token Issued Success")
        {
            ClientId = clientId;
            ClientName = clientName;
            SubjectId = subjectId;
        }

        public string ClientId { get; }
        public string ClientName { get; }
        public string SubjectId { get; }
    }

    public class TokenIssuedFailureEvent : Event
    {
        public TokenIssuedFailureEvent(string clientId, string clientName, string error) : base(2001, "Token Issued Failure")
        {
            ClientId = clientId;
            ClientName = clientName;
            Error = error;
        }

        public string ClientId { get; }
        public string ClientName { get; }
        public string Error { get; }
    }
}

namespace IdentityServer4.Extensions
{
    public static class PrincipalExtensions
    {
        /// <summary>
        /// With no sub claim this stub gives null, while IdentityServer4 throws
        /// InvalidOperationException.
        /// </summary>
        public static string GetSubjectId(this ClaimsPrincipal principal) => principal.FindFirst("sub")?.Value;
    }

    public static class HttpContextExtensions
    {
        /// <summary>The scheme and host of the current request, such as "http://localhost:9000".</summary>
        public static string GetIdentityServerOrigin(this HttpContext context) =>
            context.Request.Host.HasValue ? $"{context.Request.Scheme}://{context.Request.Host.Value}" : null;
    }
}
