/*
 * Adds a base URL, MFA device request details and a manage-account link to the translated email
 * fields.
 */
namespace IdentityServer.Models.Email
{
    public class MfaDeviceMailModel : EmailTranslationsModel
    {
        public string BaseUrl { get; set; }
        public MfaDeviceRequestInfoModel RequestInfo { get; set; }
        public string ManageAccountLink { get; set; }
    }
}
