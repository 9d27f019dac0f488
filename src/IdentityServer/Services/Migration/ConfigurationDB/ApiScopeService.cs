/*
 * Adds and removes API scopes for one client in the configuration store, for use by the data steps
 * of configuration migrations. Both methods load the client with its allowed scopes, and when the
 * client is missing they only log an error and return. Saving is left to the caller.
 */
using System.Collections.Generic;
using System.Linq;
using IdentityServer.Services.Migration.Abstractions;
using IdentityServer4.EntityFramework.DbContexts;
using IdentityServer4.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace IdentityServer.Services.Migration.ConfigurationDB
{
  public class ApiScopeService : IApiScopeService
  {
    private readonly ConfigurationDbContext configurationDbContext;
    private readonly ILogger<ApiScopeService> logger;

    public ApiScopeService(ConfigurationDbContext configurationDbContext, ILogger<ApiScopeService> logger)
    {
      this.configurationDbContext = configurationDbContext;
      this.logger = logger;
    }

    public void Save(string clientId, IEnumerable<ApiScope> models)
    {
      // AllowedScopes is included so the allowed-scope check below sees the scopes already stored
      // for the client.
      var client = configurationDbContext.Clients.Include(client => client.AllowedScopes)
        .SingleOrDefault(client => client.ClientId == clientId);

      if (client == null)
      {
        logger.LogError($"Client '{clientId}' could not be found.");
        return;
      }

      foreach (var model in models)
      {
        // The scope record is matched by name regardless of client, so an existing record is
        // reused and its display name and description are overwritten below rather than
        // duplicated.
        var apiScope = configurationDbContext.ApiScopes.SingleOrDefault(scope => scope.Name == model.Name);

        if (apiScope == null)
        {
          apiScope = new();
          configurationDbContext.ApiScopes.Add(apiScope);
        }
        else
        {
          logger.LogInformation($"Scope '{model.Name}' already added.");
        }

        apiScope.Name = model.Name;
        apiScope.DisplayName = model.DisplayName;
        apiScope.Description = model.Description;

        // A scope the client already allows is only logged, so the same name is not added to the
        // client's stored list a second time.
        if (client.AllowedScopes.Any(allowedScope => allowedScope.Scope == model.Name))
        {
          logger.LogInformation($"Scope '{model.Name}' has already been added to client '{clientId}'.");
        }
        else
        {
          client.AllowedScopes.Add(new()
          {
            Scope = model.Name
          });
        }
      }
    }

    public void Delete(string clientId, IEnumerable<string> scopes)
    {
      var client = configurationDbContext.Clients.Include(client => client.AllowedScopes)
        .SingleOrDefault(client => client.ClientId == clientId);

      if (client == null)
      {
        logger.LogError($"Client '{clientId}' could not be found.");
        return;
      }

      foreach (var scope in scopes)
      {
        // SingleOrDefault throws if the client lists the same scope more than once.
        var allowedScope = client.AllowedScopes.SingleOrDefault(allowedScope => allowedScope.Scope == scope);

        if (allowedScope == null)
        {
          logger.LogInformation($"Scope '{scope}' could not be found in client '{clientId}'.");
        }
        else
        {
          client.AllowedScopes.Remove(allowedScope);
        }

        // The API scope record itself is deleted whether or not the client listed it, because
        // scope records are looked up by name alone and are not tied to a client.
        var apiScope = configurationDbContext.ApiScopes
          .SingleOrDefault(apiScope => apiScope.Name == scope);

        if (apiScope != null)
        {
          configurationDbContext.ApiScopes.Remove(apiScope);
        }
      }
    }
  }
}
