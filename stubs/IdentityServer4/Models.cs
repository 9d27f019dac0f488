// Stand-in for IdentityServer4 4.x (not served here): the model types that the program uses.
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using IdentityServer4.Validation;

namespace IdentityServer4.Models
{
    public enum TokenUsage { ReUse = 0, OneTimeOnly = 1 }

    public enum TokenExpiration { Sliding = 0, Absolute = 1 }

    public static class GrantTypes
    {
        public static ICollection<string> ResourceOwnerPassword => new[] { "password" };
        public static ICollection<string> Code => new[] { "authorization_code" };
    }

    public static class HashExtensions
    {
        /// <summary>Base64 of the SHA-256 of the UTF-8 text, the form in which secrets are stored.</summary>
        public static string Sha256(this string input)
        {
            if (string.IsNullOrEmpty(input)) return string.Empty;
            return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
        }
    }

    public class Secret
    {
        public Secret() { }

        public Secret(string value) { Value = value; }

        public string Value { get; set; }
        public string Type { get; set; } = "SharedSecret";
    }

    public class Client
    {
        public string ClientId { get; set; }
        public string ClientName { get; set; }
        /// <summary>
        /// A plain list in this stub, while IdentityServer4's Client checks the grant types it is
        /// given and throws on duplicates, whitespace or forbidden combinations.
        /// </summary>
        public ICollection<string> AllowedGrantTypes { get; set; } = new List<string>();
        public int AccessTokenLifetime { get; set; } = 3600;
        public TokenUsage RefreshTokenUsage { get; set; } = TokenUsage.OneTimeOnly;
        public TokenExpiration RefreshTokenExpiration { get; set; } = TokenExpiration.Absolute;
        public int SlidingRefreshTokenLifetime { get; set; } = 1296000;
        public bool AllowOfflineAccess { get; set; }
        public bool UpdateAccessTokenClaimsOnRefresh { get; set; }
        public bool AllowAccessTokensViaBrowser { get; set; }
        public bool RequirePkce { get; set; } = true;
        public bool RequireClientSecret { get; set; } = true;
        public bool RequireConsent { get; set; }
        public bool AllowRememberConsent { get; set; } = true;
        public ICollection<Secret> ClientSecrets { get; set; } = new List<Secret>();
        public ICollection<string> AllowedScopes { get; set; } = new List<string>();
        public ICollection<string> RedirectUris { get; set; } = new List<string>();
        public ICollection<string> PostLogoutRedirectUris { get; set; } = new List<string>();
    }

    public class ApiScope
    {
        public ApiScope() { }

        /// <summary>
        /// This stub leaves DisplayName null, while IdentityServer4's ApiScope(name) also sets
        /// DisplayName to the name.
        /// </summary>
        public ApiScope(string name) { Name = name; }

        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
    }

    public class ApiResource
    {
        public string Name { get; set; }
        public ICollection<string> Scopes { get; set; } = new List<string>();
        public ICollection<string> UserClaims { get; set; } = new List<string>();
    }

    public class IdentityResource
    {
        public string Name { get; set; }
        public bool Required { get; set; }
        public ICollection<string> UserClaims { get; set; } = new List<string>();
    }

    /// <summary>The standard OpenID Connect identity resources with the claims each one names.</summary>
    public static class IdentityResources
    {
        public class OpenId : IdentityResource
        {
            public OpenId() { Name = "openid"; Required = true; UserClaims.Add("sub"); }
        }

        public class Profile : IdentityResource
        {
            public Profile()
            {
                Name = "profile";
                foreach (var claim in new[] { "name", "family_name", "given_name", "middle_name", "nickname", "preferred_username", "profile", "picture", "website", "gender", "birthdate", "zoneinfo", "locale", "updated_at" })
                    UserClaims.Add(claim);
            }
        }

        public class Email : IdentityResource
        {
            public Email() { Name = "email"; UserClaims.Add("email"); UserClaims.Add("email_verified"); }
        }
    }

    public class ProfileDataRequestContext
    {
        public ClaimsPrincipal Subject { get; set; }
        public Client Client { get; set; }
        public ValidatedRequest ValidatedRequest { get; set; }
        public List<Claim> IssuedClaims { get; set; } = new List<Claim>();
    }

    public class IsActiveContext
    {
        /// <summary>
        /// This stub takes no caller and accepts null arguments, while IdentityServer4's
        /// IsActiveContext also takes a caller and throws ArgumentNullException when subject or
        /// client is null.
        /// </summary>
        public IsActiveContext(ClaimsPrincipal subject, Client client)
        {
            Subject = subject;
            Client = client;
        }

        public ClaimsPrincipal Subject { get; }
        public Client Client { get; }
        public bool IsActive { get; set; } = true;
    }

    public class ErrorMessage
    {
        public string Error { get; set; }
    }
}

namespace IdentityServer4.Validation
{
    using System.Collections.Specialized;

    public class ValidatedRequest
    {
        /// <summary>The raw parameters of the request (the token request's form).</summary>
        public NameValueCollection Raw { get; set; }
    }

    /// <summary>Checks a user's name and password; null when they do not match an active user.</summary>
    public interface IResourceOwnerPasswordValidator
    {
        /// <summary>
        /// This stub's validator returns the principal or null, while IdentityServer4's takes a
        /// ResourceOwnerPasswordValidationContext and reports through its Result.
        /// </summary>
        System.Threading.Tasks.Task<System.Security.Claims.ClaimsPrincipal> ValidateAsync(string userName, string password);
    }
}
