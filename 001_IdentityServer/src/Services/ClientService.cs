namespace IdentityServer.Services
{
    using System.Threading.Tasks;
    using IdentityServer.Models.Client;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.Extensions.Options;
    using IdentityServer4.EntityFramework.DbContexts;
    using IdentityServer4.EntityFramework.Entities;
    using System.Linq;
    using IdentityServer4.EntityFramework.Mappers;

    public partial class ClientService : Abstractions.IClientService
    {
        /// <summary>
        /// Inserts or updates the inbound API client, taking its id, secret, lifetimes and URIs
        /// from configuration. Values already on the model for these fields are overwritten.
        /// </summary>
        public async Task SaveInboundClientAsync(ClientModel model)
        {
            var api = this.identityServerConfig.InboundApiClientConfig;

            // update client model with credentials for db insert/update
            model.ClientId = api.ClientId;
            model.ClientSecret = new Shared.Models.Client.PELDAFENClientSecret(api.ClientSecret);
            model.AccessTokenLifetime = api.AccessTokenLifetime;
            // The refresh token lifetime is in seconds: 3600 * 24 = 86400, one day.
            model.RefreshTokenLifetime = 3600*24; // one day
            model.RedirectUris = api.RedirectUriList;
            model.PostLogoutRedirectUris = api.PostLogoutRedirectUriList;

            // insert or redirect inbound api client if not existing or existing but we got a different client_id
            var existing = await this.configurationContext.Clients.FirstOrDefaultAsync(e => e.ClientName == model.ClientName);
            // Matching is by ClientName. A changed configured ClientId is handled as a new client,
            // not as an edit.
            if (existing == null || existing.ClientId != model.ClientId)
            {
                // backup entry -because the client id changed
                if (existing != null)
                {
                    // The old row is renamed and kept as "<name>_<oldClientId>", so it no longer
                    // matches the lookup by name on later runs.
                    existing.ClientName = $"{model.ClientName}_{existing.ClientId}";
                }

                this.configurationContext.Clients.Update(model.ToEntity());
                await this.configurationContext.SaveChangesAsync();
                return;
            }

            // The mapped entity carries no key, so the stored row is replaced by it.
            this.configurationContext.Clients.Remove(existing);
            this.configurationContext.Clients.Add(model.ToEntity());
            await this.configurationContext.SaveChangesAsync();
        }
    }
}
