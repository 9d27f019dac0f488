// Stand-in for IdentityServer4 4.x (not served here): a plain token endpoint for the password grant.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using IdentityServer4.EntityFramework.DbContexts;
using IdentityServer4.EntityFramework.Mappers;
using IdentityServer4.Events;
using IdentityServer4.Extensions;
using IdentityServer4.Models;
using IdentityServer4.Services;
using IdentityServer4.Validation;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;

namespace IdentityServer4.Hosting
{
    /// <summary>
    /// POST /connect/token with grant_type=password: the client comes from the configuration store,
    /// the user from the password validator, the claims from IProfileService; the answer is an RS256
    /// JWT whose audiences are the API resources of the requested scopes. Errors are answered as
    /// OAuth JSON, and every outcome is handed to IEventSink.
    /// </summary>
    internal class TokenEndpoint(
        ConfigurationDbContext configurationDbContext,
        IResourceOwnerPasswordValidator passwordValidator,
        IProfileService profileService,
        IEventSink eventSink,
        SigningCredentials signingCredentials)
    {
        public async Task ProcessAsync(HttpContext context)
        {
            if (!context.Request.HasFormContentType)
            {
                await Error(context, "invalid_request", 400);
                return;
            }

            var form = await context.Request.ReadFormAsync();
            var raw = new NameValueCollection();
            foreach (var field in form) raw.Add(field.Key, field.Value.ToString());

            var (clientId, clientSecret) = ReadClientCredentials(context, raw);
            var clientEntity = await configurationDbContext.Clients
                .Include(c => c.AllowedGrantTypes)
                .Include(c => c.ClientSecrets)
                .Include(c => c.AllowedScopes)
                .Include(c => c.RedirectUris)
                .Include(c => c.PostLogoutRedirectUris)
                .AsNoTracking()
                .SingleOrDefaultAsync(c => c.ClientId == clientId);

            if (clientEntity == null ||
                (clientEntity.RequireClientSecret && !clientEntity.ClientSecrets.Any(s => s.Value == clientSecret.Sha256())))
            {
                await Fail(context, clientId, clientEntity?.ClientName, "invalid_client", 401);
                return;
            }

            var client = clientEntity.ToModel();
            if (raw["grant_type"] != "password")
            {
                await Fail(context, client.ClientId, client.ClientName, "unsupported_grant_type", 400);
                return;
            }

            if (!client.AllowedGrantTypes.Contains("password"))
            {
                await Fail(context, client.ClientId, client.ClientName, "unauthorized_client", 400);
                return;
            }

            var requestedScopes = raw["scope"]?.Split(' ', StringSplitOptions.RemoveEmptyEntries) ?? client.AllowedScopes.ToArray();
            if (requestedScopes.Any(scope => !client.AllowedScopes.Contains(scope)))
            {
                await Fail(context, client.ClientId, client.ClientName, "invalid_scope", 400);
                return;
            }

            var subject = await passwordValidator.ValidateAsync(raw["username"], raw["password"]);
            var isActive = subject != null ? new IsActiveContext(subject, client) : null;
            if (isActive != null) await profileService.IsActiveAsync(isActive);

            if (isActive == null || !isActive.IsActive)
            {
                await Fail(context, client.ClientId, client.ClientName, "invalid_grant", 400);
                return;
            }

            var profile = new ProfileDataRequestContext
            {
                Subject = subject,
                Client = client,
                ValidatedRequest = new ValidatedRequest { Raw = raw },
            };
            await profileService.GetProfileDataAsync(profile);

            var claims = new List<Claim>
            {
                new Claim("sub", subject.GetSubjectId()),
                new Claim("client_id", client.ClientId),
            };
            claims.AddRange(requestedScopes.Select(scope => new Claim("scope", scope)));
            // The audiences are the API resources that hold a requested scope.
            claims.AddRange((await configurationDbContext.ApiResources.AsNoTracking()
                .Where(r => r.Scopes.Any(s => requestedScopes.Contains(s.Scope)))
                .Select(r => r.Name).ToListAsync()).Select(name => new Claim("aud", name)));
            claims.AddRange(profile.IssuedClaims.Where(claim => claim.Type != "sub"));

            var now = DateTime.UtcNow;
            // The token keeps JwtSecurityToken's default header type JWT, while IdentityServer4
            // 4.x marks its access tokens at+jwt.
            var token = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(
                context.GetIdentityServerOrigin(), null, claims, now, now.AddSeconds(client.AccessTokenLifetime), signingCredentials));

            // This stub always hands events to the sink, here and in Fail. IdentityServer4 raises
            // success and failure events only when RaiseSuccessEvents or RaiseFailureEvents is on,
            // and both are off by default.
            await eventSink.PersistAsync(new TokenIssuedSuccessEvent(client.ClientId, client.ClientName, subject.GetSubjectId()));
            // No refresh token is ever issued here, even when offline_access is requested and
            // allowed, where IdentityServer4 adds a refresh_token to the answer.
            await Write(context, 200, new Dictionary<string, object>
            {
                ["access_token"] = token,
                ["expires_in"] = client.AccessTokenLifetime,
                ["token_type"] = "Bearer",
                ["scope"] = string.Join(' ', requestedScopes),
            });
        }

        private static (string clientId, string clientSecret) ReadClientCredentials(HttpContext context, NameValueCollection raw)
        {
            var header = context.Request.Headers.Authorization.ToString();
            if (header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                var pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))).Split(':', 2);
                return (Uri.UnescapeDataString(pair[0]), pair.Length > 1 ? Uri.UnescapeDataString(pair[1]) : null);
            }

            return (raw["client_id"], raw["client_secret"]);
        }

        private async Task Fail(HttpContext context, string clientId, string clientName, string error, int status)
        {
            await eventSink.PersistAsync(new TokenIssuedFailureEvent(clientId, clientName, error));
            await Error(context, error, status);
        }

        private static Task Error(HttpContext context, string error, int status) =>
            Write(context, status, new Dictionary<string, object> { ["error"] = error });

        private static async Task Write(HttpContext context, int status, Dictionary<string, object> body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.Headers.CacheControl = "no-store";
            await context.Response.WriteAsync(JsonSerializer.Serialize(body));
        }
    }
}
