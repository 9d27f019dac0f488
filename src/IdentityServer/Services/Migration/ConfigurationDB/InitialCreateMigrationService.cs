/*
 * Seeds the IdentityServer configuration store with one client, the identity resources, the API
 * scopes and one API resource. Each group is added only when its table is empty. Model objects are
 * mapped to entities with ToEntity and added to the context. The method itself never calls
 * SaveChanges, so the caller must save the context for the rows to be written. It always returns
 * true.
 */
namespace IdentityServer.Services.Migration.ConfigurationDB
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using IdentityServer.Services.Migration.Abstractions;
    using IdentityServer4.EntityFramework.DbContexts;
    using IdentityServer4.EntityFramework.Mappers;
    using IdentityServer4.Models;
    using Microsoft.Extensions.Configuration;

    public class InitialCreateMigrationService : IMigrationService
    {
        private readonly ConfigurationDbContext configurationDbContext;

        private readonly IdentityServerConfig config;

        public InitialCreateMigrationService(ConfigurationDbContext configurationDbContext,
            IdentityServerConfig config)
        {
            this.configurationDbContext = configurationDbContext;
            this.config = config;
        }

        public bool Migrate()
        {
            // Each table is checked on its own, so a store that already has a client still
            // receives any missing resources or scopes. An existing client is never updated when
            // the config changes.
            if (!this.configurationDbContext.Clients.Any())
            {
                List<string> allowedGrantTypes = new List<string>();
                // Both grant-type collections are merged, so the client may use the password grant
                // as well as the authorization code flow.
                allowedGrantTypes.AddRange(GrantTypes.ResourceOwnerPassword);
                allowedGrantTypes.AddRange(GrantTypes.Code);

                string urlPath = new Uri(this.config.ValnotorClientUrl).ToString();
                
                // PKCE is required and the client need not send a secret, while the configured
                // secret is still stored as a SHA-256 hash. Refresh tokens keep their handle when
                // used, and each use extends their life by the configured sliding lifetime. Every
                // scope listed here must exist among the seeded resources or scopes.
                var client = new Client
                {
                    ClientId = this.config.ClientId,
                    AllowedGrantTypes = allowedGrantTypes,
                    AccessTokenLifetime = this.config.AccessTokenLifetime,
                    RefreshTokenUsage = TokenUsage.ReUse,
                    RefreshTokenExpiration = TokenExpiration.Sliding,
                    SlidingRefreshTokenLifetime = this.config.RefreshTokenLifetime,
                    AllowOfflineAccess = true,
                    UpdateAccessTokenClaimsOnRefresh = true,
                    AllowAccessTokensViaBrowser = true,
                    RequirePkce = true,
                    RequireClientSecret = false,
                    RequireConsent = false,
                    ClientSecrets = {new Secret(this.config.ClientSecret.Sha256())},
                    AllowedScopes = {"openid", "profile", "email", "offline_access", "databases", "erp", "erp.init"},
                    RedirectUris = {$"{urlPath}auth-callback", $"{urlPath}auth-callback-silent"},
                    PostLogoutRedirectUris = {urlPath}
                };

                this.configurationDbContext.Clients.Add(client.ToEntity());
            }

            if (!this.configurationDbContext.IdentityResources.Any())
            {
                // Besides the standard openid, profile and email resources, the custom "databases"
                // identity scope exposes the user's "dbs" claim.
                IdentityResource[] resources =
                {
                    new IdentityResources.OpenId(),
                    new IdentityResources.Profile(),
                    new IdentityResources.Email(),
                    new IdentityResource
                    {
                        Name = "databases",
                        Required = true,
                        UserClaims = new[] {"dbs"}
                    },
                };
                
                foreach (IdentityResource resource in resources)
                {
                    this.configurationDbContext.IdentityResources.Add(resource.ToEntity());
                }
            }
            
            if (!this.configurationDbContext.ApiScopes.Any())
            {
                // These names must match both the client's AllowedScopes and the API resource's
                // Scopes, so renaming one means changing all three.
                ApiScope[] apiScope =
                {
                    new ApiScope("management"),
                    new ApiScope("erp"),
                    new ApiScope("erp.init"),
                };

                this.configurationDbContext.ApiScopes.AddRange(apiScope.Select(x=> x.ToEntity()));
            }
            
            if (!this.configurationDbContext.ApiResources.Any())
            {
                // The resource name is the configured valid audience, so tokens for its scopes
                // carry that audience. "dbs" and "aud" are requested as user claims. The three
                // scopes are attached: "management" in the initializer, and the other two just
                // below.
                ApiResource apiResource = new ApiResource
                {
                    Name = this.config.ValidAudience,
                    Scopes = {"management"},
                    UserClaims = new[] {"dbs", "aud"},
                };
                apiResource.Scopes.Add("erp");
                apiResource.Scopes.Add("erp.init");

                this.configurationDbContext.ApiResources.Add(apiResource.ToEntity());
            }

            return true;
        }
    }
}
