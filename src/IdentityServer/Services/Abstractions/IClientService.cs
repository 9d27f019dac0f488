/*
 * Contract for persisting an inbound client described by a ClientModel.
 */
using System.Threading.Tasks;
using IdentityServer.Models.Client;

namespace IdentityServer.Services.Abstractions
{
    public interface IClientService
    {
        Task SaveInboundClientAsync(ClientModel model);
    }
}
