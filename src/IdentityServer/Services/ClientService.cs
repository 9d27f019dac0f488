/*
 * Creates or updates an IdentityServer client record from an inbound ClientModel, using the Entity
 * Framework configuration store. SaveInboundClientAsync looks the client up by id with its secrets
 * loaded. A missing client is built as an IdentityServer4 Client with fixed grant types, scopes
 * and flags, plus a token lifetime and redirect URIs from IdentityServerConfig, then mapped to an
 * entity. An existing client only gets its secret value replaced, and both paths end in one
 * SaveChangesAsync.
 */
namespace IdentityServer.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using IdentityServer.Services.Abstractions;
    using IdentityServer4.EntityFramework.DbContexts;
    using IdentityServer4.EntityFramework.Mappers;
    using IdentityServer4.Models;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.Extensions.Logging;
    using Models.Client;

    public class ClientService : IClientService
    {
        private readonly ILogger logger;
        private readonly ConfigurationDbContext configurationDbContext;
        private readonly IdentityServerConfig config;

        public ClientService(
            ILogger<ClientService> logger,
            ConfigurationDbContext configurationDbContext,
            IdentityServerConfig config)
        {
            this.logger = logger;
            this.configurationDbContext = configurationDbContext;
            this.config = config;
        }

        public async Task SaveInboundClientAsync(ClientModel model)
        {
            logger.LogInformation($"Saving client {model.Id}...");

            // ClientSecrets must be eagerly included because the update branch reads them;
            // SingleOrDefaultAsync throws if more than one row shares the client id.
            var clientEntity = await configurationDbContext.Clients
                .Include(c => c.ClientSecrets)
                .SingleOrDefaultAsync(c => c.ClientId == model.Id);

            if (clientEntity == null)
            {
                logger.LogInformation($"Creating new client...");

                // The resource owner password and authorization code grant type lists are merged
                // into one list for the new client.
                var allowedGrantTypes = new List<string>();
                allowedGrantTypes.AddRange(GrantTypes.ResourceOwnerPassword);
                allowedGrantTypes.AddRange(GrantTypes.Code);

                // The new client requires PKCE and consent, allows offline access and
                // browser-delivered tokens, and stores only the SHA-256 hash of model.Secret; the
                // update branch below hashes the same way.
                var client = new Client
                {
                    ClientId = model.Id,
                    AllowedGrantTypes = allowedGrantTypes,
                    AccessTokenLifetime = config.InboundApiClientConfig.AccessTokenLifetime,
                    UpdateAccessTokenClaimsOnRefresh = true,
                    AllowAccessTokensViaBrowser = true,
                    RequirePkce = true,
                    RequireClientSecret = false,
                    RequireConsent = true,
                    AllowRememberConsent = false,
                    AllowOfflineAccess = true,
                    ClientSecrets =
                    {
                        new Secret(model.Secret.Sha256()),
                    },
                    AllowedScopes =
                    {
                        "offline_access",
                        "erp",
                        "address",
                        "deal",
                        "workitem",
                        "debit",
                        "document",
                    },
                    RedirectUris = config.InboundApiClientConfig.RedirectUriList
                };

                configurationDbContext.Clients.Add(client.ToEntity());
            }
            else
            {
                logger.LogInformation($"Updating password of existing client...");

                // Takes the client's single secret and overwrites its value in place; the change
                // is tracked on the loaded entity and persisted by the save below, and more than
                // one secret makes SingleOrDefault throw.
                var clientSecretEntity = clientEntity.ClientSecrets
                    .SingleOrDefault();

                clientSecretEntity.Value = model.Secret.Sha256();
            }

            await configurationDbContext.SaveChangesAsync();
        }
    }
}
