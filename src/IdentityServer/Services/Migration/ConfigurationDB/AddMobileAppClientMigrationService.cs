/*
 * Data step that registers the mobile app client when no client with its configured ID exists.
 * Unlike the inbound API client, it takes token lifetimes from the top-level configuration, allows
 * offline access with rotating sliding refresh tokens, skips consent and lists post-logout
 * redirect URIs.
 */
using System.Linq;
using IdentityServer.Services.Migration.Abstractions;
using IdentityServer4.EntityFramework.DbContexts;
using IdentityServer4.EntityFramework.Mappers;
using IdentityServer4.Models;

namespace IdentityServer.Services.Migration.ConfigurationDB
{
  /// <summary>
  /// Создание под мобильное приложение клиента в бд
  /// </summary>
  public class AddMobileAppClientMigrationService : IMigrationService
  {
    private readonly ConfigurationDbContext configurationDbContext;
    private readonly IdentityServerConfig config;

    /// <summary>
    /// Создание под мобильное приложение клиента в бд
    /// </summary>
    public AddMobileAppClientMigrationService(ConfigurationDbContext configurationDbContext, IdentityServerConfig config)
    {
      this.configurationDbContext = configurationDbContext;
      this.config = config;
    }

    /// <summary>
    /// Создание под мобильное приложение клиента в бд
    /// </summary>
    public bool Migrate()
    {
      var mobileAppClientConfig = this.config.MobileAppClientConfig;
      var clientExists = this.configurationDbContext.Clients.Any(client =>
        client.ClientId == mobileAppClientConfig.ClientId);

      // Returns false without changes when the client already exists, so a second run changes
      // nothing.
      if (clientExists)
      {
        return false;
      }

      // The two grant-type presets are joined so the client accepts both the password flow and the
      // authorization-code flow.
      var allowedGrantTypes = new System.Collections.Generic.List<string>();
      allowedGrantTypes.AddRange(GrantTypes.ResourceOwnerPassword);
      allowedGrantTypes.AddRange(GrantTypes.Code);

      // With OneTimeOnly, each refresh issues a new refresh token. With Sliding, each use extends
      // the token's lifetime by SlidingRefreshTokenLifetime seconds, bounded by the absolute
      // lifetime, which is left at the library default.
      var mobileAppClient = new Client()
      {
        ClientId = mobileAppClientConfig.ClientId,
        AllowedGrantTypes = allowedGrantTypes,
        AccessTokenLifetime = this.config.AccessTokenLifetime,
        RefreshTokenUsage = TokenUsage.OneTimeOnly,
        RefreshTokenExpiration = TokenExpiration.Sliding,
        SlidingRefreshTokenLifetime = this.config.RefreshTokenLifetime,
        AllowOfflineAccess = true,
        UpdateAccessTokenClaimsOnRefresh = true,
        AllowAccessTokensViaBrowser = true,
        RequirePkce = true,
        RequireClientSecret = false,
        RequireConsent = false,
        ClientSecrets =
        {
          new Secret(mobileAppClientConfig.ClientSecret.Sha256())
        },
        AllowedScopes = { "openid", "profile", "email", "offline_access", "databases", "erp", "erp.init" },
        RedirectUris = mobileAppClientConfig.RedirectUriList,
        PostLogoutRedirectUris = mobileAppClientConfig.PostLogoutRedirectUriList
      };

      // The client is only tracked here; the caller's SaveChanges writes it and its child rows.
      configurationDbContext.Clients.Add(mobileAppClient.ToEntity());

      return true;
    }
  }
}
