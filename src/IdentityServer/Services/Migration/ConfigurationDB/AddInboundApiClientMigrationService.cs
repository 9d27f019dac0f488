/*
 * Data step that registers the inbound API client from configuration when no client with its ID
 * exists yet. The entity is only added to the context, and the caller saves it.
 */
using System.Linq;
using IdentityServer.Services.Migration.Abstractions;
using IdentityServer4.EntityFramework.DbContexts;
using IdentityServer4.EntityFramework.Mappers;
using IdentityServer4.Models;

namespace IdentityServer.Services.Migration.ConfigurationDB
{
  public class AddInboundApiClientMigrationService : IMigrationService
  {
    private readonly ConfigurationDbContext configurationDbContext;
    private readonly IdentityServerConfig config;

    public AddInboundApiClientMigrationService(ConfigurationDbContext configurationDbContext, IdentityServerConfig config)
    {
      this.configurationDbContext = configurationDbContext;
      this.config = config;
    }
    public bool Migrate()
    {
      var clientExists = configurationDbContext.Clients.Any(client =>
        client.ClientId == config.InboundApiClientConfig.ClientId);

      // An existing client is left untouched and false is returned, so running the step again
      // changes nothing.
      if (clientExists)
      {
        return false;
      }

      // The GrantTypes presets are collections, so the resource-owner password set and the
      // authorization-code set are joined into one list.
      var allowedGrantTypes = new System.Collections.Generic.List<string>();
      allowedGrantTypes.AddRange(GrantTypes.ResourceOwnerPassword);
      allowedGrantTypes.AddRange(GrantTypes.Code);

      // The secret is stored as its SHA-256 hash, although RequireClientSecret is false. Consent
      // is required, and PKCE is required for the code flow.
      var inboundApiClient = new Client()
      {
        ClientId = config.InboundApiClientConfig.ClientId,
        AllowedGrantTypes = allowedGrantTypes,
        AccessTokenLifetime = config.InboundApiClientConfig.AccessTokenLifetime,
        UpdateAccessTokenClaimsOnRefresh = true,
        AllowAccessTokensViaBrowser = true,
        RequirePkce = true,
        RequireClientSecret = false,
        RequireConsent = true,
        ClientSecrets =
        {
          new Secret(config.InboundApiClientConfig.ClientSecret.Sha256())
        },
        AllowedScopes = { "openid", "profile", "email", "databases", "erp", "erp.init" },
        RedirectUris = config.InboundApiClientConfig.RedirectUriList
      };

      // ToEntity maps the model to its EF entity, including child rows for grant types, scopes,
      // secrets and redirect URIs.
      configurationDbContext.Clients.Add(inboundApiClient.ToEntity());

      return true;
    }
  }
}
