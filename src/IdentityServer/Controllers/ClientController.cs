/*
 * Exposes one "Initializer"-guarded endpoint that saves an inbound client through IClientService.
 * It reports the outcome as an IdentityResult in the body rather than through the status code.
 */
using System;
using System.Threading.Tasks;
using IdentityServer4.Models;
using IdentityServer.Code;
using IdentityServer.Models.Client;
using IdentityServer.Services.Abstractions;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;

namespace IdentityServer.Controllers
{
    [AuthorizeActionFilter("Initializer")]
    [ApiController]
    [Route("[controller]")]
    public class ClientController : ControllerBase
    {
        private readonly IClientService clientService;

        public ClientController(IClientService clientService)
        {
            this.clientService = clientService;
        }

        /// <summary>
        /// Save a new inbound client.
        /// </summary>
        /// <param name="model">The application config.</param>
        [HttpPost("[action]")]
        public async Task<ActionResult<IdentityResult>> SaveInboundClientAsync(ClientModel model)
        {
            try
            {
                await clientService.SaveInboundClientAsync(model);

                // Returning the value directly gives a 200 response, so callers must check
                // Succeeded.
                return IdentityResult.Success;
            }
            catch(Exception ex)
            {
                // Any exception becomes a failed result carrying only its message, still sent with
                // status 200.
                return IdentityResult.Failed(new IdentityError { Description = ex.Message });
            }
        }
    }
}
