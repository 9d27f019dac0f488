// Stand-in for IdentityServer4.EntityFramework 4.x (not served here): model and entity mapping.
using System.Linq;
using IdentityServer4.Models;
using Entities = IdentityServer4.EntityFramework.Entities;

namespace IdentityServer4.EntityFramework.Mappers
{
    /// <summary>
    /// IdentityServer4 maps these with AutoMapper in separate per-type mapper classes and copies
    /// every property. This stub copies only the properties written out below, so every other
    /// setting on a model or entity is dropped in either direction.
    /// </summary>
    public static class ModelMappers
    {
        public static Entities.Client ToEntity(this Client model) => new()
        {
            ClientId = model.ClientId,
            ClientName = model.ClientName,
            AccessTokenLifetime = model.AccessTokenLifetime,
            RefreshTokenUsage = (int)model.RefreshTokenUsage,
            RefreshTokenExpiration = (int)model.RefreshTokenExpiration,
            SlidingRefreshTokenLifetime = model.SlidingRefreshTokenLifetime,
            AllowOfflineAccess = model.AllowOfflineAccess,
            UpdateAccessTokenClaimsOnRefresh = model.UpdateAccessTokenClaimsOnRefresh,
            AllowAccessTokensViaBrowser = model.AllowAccessTokensViaBrowser,
            RequirePkce = model.RequirePkce,
            RequireClientSecret = model.RequireClientSecret,
            RequireConsent = model.RequireConsent,
            AllowRememberConsent = model.AllowRememberConsent,
            AllowedGrantTypes = (model.AllowedGrantTypes ?? []).Select(g => new Entities.ClientGrantType { GrantType = g }).ToList(),
            ClientSecrets = (model.ClientSecrets ?? []).Select(s => new Entities.ClientSecret { Value = s.Value, Type = s.Type }).ToList(),
            AllowedScopes = (model.AllowedScopes ?? []).Select(s => new Entities.ClientScope { Scope = s }).ToList(),
            RedirectUris = (model.RedirectUris ?? []).Select(u => new Entities.ClientRedirectUri { RedirectUri = u }).ToList(),
            PostLogoutRedirectUris = (model.PostLogoutRedirectUris ?? []).Select(u => new Entities.ClientPostLogoutRedirectUri { PostLogoutRedirectUri = u }).ToList(),
        };

        public static Client ToModel(this Entities.Client entity) => new()
        {
            ClientId = entity.ClientId,
            ClientName = entity.ClientName,
            AccessTokenLifetime = entity.AccessTokenLifetime,
            RefreshTokenUsage = (TokenUsage)entity.RefreshTokenUsage,
            RefreshTokenExpiration = (TokenExpiration)entity.RefreshTokenExpiration,
            SlidingRefreshTokenLifetime = entity.SlidingRefreshTokenLifetime,
            AllowOfflineAccess = entity.AllowOfflineAccess,
            UpdateAccessTokenClaimsOnRefresh = entity.UpdateAccessTokenClaimsOnRefresh,
            AllowAccessTokensViaBrowser = entity.AllowAccessTokensViaBrowser,
            RequirePkce = entity.RequirePkce,
            RequireClientSecret = entity.RequireClientSecret,
            RequireConsent = entity.RequireConsent,
            AllowRememberConsent = entity.AllowRememberConsent,
            AllowedGrantTypes = entity.AllowedGrantTypes.Select(g => g.GrantType).ToList(),
            ClientSecrets = entity.ClientSecrets.Select(s => new Secret(s.Value) { Type = s.Type }).ToList(),
            AllowedScopes = entity.AllowedScopes.Select(s => s.Scope).ToList(),
            RedirectUris = entity.RedirectUris.Select(u => u.RedirectUri).ToList(),
            PostLogoutRedirectUris = entity.PostLogoutRedirectUris.Select(u => u.PostLogoutRedirectUri).ToList(),
        };

        public static Entities.IdentityResource ToEntity(this IdentityResource model) => new()
        {
            Name = model.Name,
            Required = model.Required,
            UserClaims = model.UserClaims.Select(c => new Entities.IdentityResourceClaim { Type = c }).ToList(),
        };

        public static Entities.ApiScope ToEntity(this ApiScope model) => new()
        {
            Name = model.Name,
            DisplayName = model.DisplayName,
            Description = model.Description,
        };

        public static Entities.ApiResource ToEntity(this ApiResource model) => new()
        {
            Name = model.Name,
            Scopes = model.Scopes.Select(s => new Entities.ApiResourceScope { Scope = s }).ToList(),
            UserClaims = model.UserClaims.Select(c => new Entities.ApiResourceClaim { Type = c }).ToList(),
        };
    }
}
