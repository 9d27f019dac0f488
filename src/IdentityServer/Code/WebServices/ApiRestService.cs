/*
 * Client for the backend API at the configured ValnotorApiUrl. It sends JSON that leaves out null
 * properties. Its one call asks the API to resend a confirmation mail and turns HTTP error
 * responses into a failed result instead of an exception.
 */
using System.Threading.Tasks;
using Comitas.CAF.Utilities.RestService;
using IdentityServer.Code;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Shared.Models.Common;

namespace IdentityServer.Code.WebServices
{
    public class ApiRestService : JsonRestService
    {
        private readonly ILogger logger;

        public ApiRestService(ILogger logger, IdentityServerConfig config) : base(config?.ValnotorApiUrl, GetSettings())
        {
            this.logger = logger;
        }

        private static JsonSerializerSettings GetSettings() =>
            new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore
            };

        public async Task<SuccessMessageModel> ResendConfirmationMailAsync(string email)
        {
            // Default result returned when the call throws HttpResponseException. Success is false
            // and the message is empty.
            var response = new SuccessMessageModel { Success = false, Message = "" };

            try
            {
                // The e-mail is appended to the path as is, and the POST has no body.
                response = await PostAsync<SuccessMessageModel>("User/ResendConfirmationMailWithStatus/" + email, null);
            }
            catch (HttpResponseException httpException)
            {
                // Only HttpResponseException is caught and logged here. Other exceptions propagate
                // to the caller.
                logger.LogError(httpException, "ResendConfirmationMail threw a HttpResponseException");
            }

            return response;
        }
    }
}
