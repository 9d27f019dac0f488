/*
 * Data step that gives the inbound API client six module scopes, withdraws its "accounting" scope,
 * and switches it to offline access without remembered consent. Changes are only tracked on the
 * context, and the caller saves them.
 */
using System.Linq;
using IdentityServer.Services.Migration.Abstractions;
using IdentityServer4.EntityFramework.DbContexts;
using IdentityServer4.Models;

namespace IdentityServer.Services.Migration.ConfigurationDB
{
  public class AddCustomScopesForInboundApiMigrationService : IMigrationService
  {
    private readonly IdentityServerConfig config;
    private readonly IApiScopeService apiScopeService;
    private readonly ConfigurationDbContext configurationDbContext;

    public AddCustomScopesForInboundApiMigrationService(
      IdentityServerConfig config,
      IApiScopeService apiScopeService,
      ConfigurationDbContext configurationDbContext)
    {
      this.config = config;
      this.apiScopeService = apiScopeService;
      this.configurationDbContext = configurationDbContext;
    }

    public bool Migrate()
    {
      // Save creates or updates each scope by name and adds it to the client's allowed scopes only
      // if it is not already there, so running the step again adds no duplicate allowed scopes.
      apiScopeService.Save(config.InboundApiClientConfig.ClientId, new ApiScope[]
      {
        new()
        {
          Name = "erp",
          DisplayName = "Erp",
          Description = "Erp-Software"
        },
        new()
        {
          Name = "address",
          DisplayName = "Address",
          Description = "Address module"
        },
        new()
        {
          Name = "deal",
          DisplayName = "Deal",
          Description = "Deal module"
        },
        new()
        {
          Name = "workitem",
          DisplayName = "WorkItem",
          Description = "WorkItem module"
        },
        new()
        {
          Name = "debit",
          DisplayName = "Debit",
          Description = "Debit module"
        },
        new()
        {
          Name = "document",
          DisplayName = "Document",
          Description = "Document module"
        }
      });
      // Removes "accounting" from the client's allowed scopes and deletes the API scope record of
      // that name.
      apiScopeService.Delete(config.InboundApiClientConfig.ClientId, new[] { "accounting" });

      var client = configurationDbContext.Clients
        .SingleOrDefault(client => client.ClientId == config.InboundApiClientConfig.ClientId);
      client.AllowRememberConsent = false;
      client.AllowOfflineAccess = true;

      // The check keeps "offline_access" from being added a second time when the client already
      // allows it.
      if (!client.AllowedScopes.Any(allowedScope => allowedScope.Scope == "offline_access"))
      {
        client.AllowedScopes.Add(new()
        {
          Scope = "offline_access"
        });
      }

      // Returns true in every case; callers get no signal about what changed.
      return true;
    }
  }
}
