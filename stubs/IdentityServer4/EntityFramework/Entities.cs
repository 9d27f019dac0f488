// Stand-in for IdentityServer4.EntityFramework 4.x (not served here): the stored configuration.
using System.Collections.Generic;

namespace IdentityServer4.EntityFramework.Entities
{
    /// <summary>
    /// IdentityServer4's Client entity has many more columns, such as Enabled; this stub keeps only
    /// the ones listed.
    /// </summary>
    public class Client
    {
        public int Id { get; set; }
        public string ClientId { get; set; }
        public string ClientName { get; set; }
        public int AccessTokenLifetime { get; set; }
        public int RefreshTokenUsage { get; set; }
        public int RefreshTokenExpiration { get; set; }
        public int SlidingRefreshTokenLifetime { get; set; }
        public bool AllowOfflineAccess { get; set; }
        public bool UpdateAccessTokenClaimsOnRefresh { get; set; }
        public bool AllowAccessTokensViaBrowser { get; set; }
        public bool RequirePkce { get; set; }
        public bool RequireClientSecret { get; set; }
        public bool RequireConsent { get; set; }
        public bool AllowRememberConsent { get; set; }
        public List<ClientGrantType> AllowedGrantTypes { get; set; } = new();
        public List<ClientSecret> ClientSecrets { get; set; } = new();
        public List<ClientScope> AllowedScopes { get; set; } = new();
        public List<ClientRedirectUri> RedirectUris { get; set; } = new();
        public List<ClientPostLogoutRedirectUri> PostLogoutRedirectUris { get; set; } = new();
    }

    /// <summary>
    /// Child rows here carry only the ClientId number, while the library's also have a Client
    /// navigation property back to their owner.
    /// </summary>
    public class ClientGrantType
    {
        public int Id { get; set; }
        public string GrantType { get; set; }
        public int ClientId { get; set; }
    }

    public class ClientSecret
    {
        public int Id { get; set; }
        public string Value { get; set; }
        public string Type { get; set; }
        public int ClientId { get; set; }
    }

    public class ClientScope
    {
        public int Id { get; set; }
        public string Scope { get; set; }
        public int ClientId { get; set; }
    }

    public class ClientRedirectUri
    {
        public int Id { get; set; }
        public string RedirectUri { get; set; }
        public int ClientId { get; set; }
    }

    public class ClientPostLogoutRedirectUri
    {
        public int Id { get; set; }
        public string PostLogoutRedirectUri { get; set; }
        public int ClientId { get; set; }
    }

    public class IdentityResource
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool Required { get; set; }
        public List<IdentityResourceClaim> UserClaims { get; set; } = new();
    }

    public class IdentityResourceClaim
    {
        public int Id { get; set; }
        public string Type { get; set; }
        public int IdentityResourceId { get; set; }
    }

    public class ApiScope
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
    }

    public class ApiResource
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<ApiResourceScope> Scopes { get; set; } = new();
        public List<ApiResourceClaim> UserClaims { get; set; } = new();
    }

    public class ApiResourceScope
    {
        public int Id { get; set; }
        public string Scope { get; set; }
        public int ApiResourceId { get; set; }
    }

    public class ApiResourceClaim
    {
        public int Id { get; set; }
        public string Type { get; set; }
        public int ApiResourceId { get; set; }
    }
}
