/*
 * Holds one client's settings, keeping its redirect URIs as comma-separated strings that are split
 * on every read.
 */
namespace IdentityServer
{
    public class ClientConfig
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public int AccessTokenLifetime { get; set; }

        public string RedirectUris { get; set; }
        public string PostLogoutRedirectUris { get; set; }        

        /// <summary>
        /// Null when RedirectUris is null; parts are not trimmed, so "a, b" yields "a" and " b".
        /// </summary>
        public string[] RedirectUriList => RedirectUris?.Split(',');
        public string[] PostLogoutRedirectUriList => PostLogoutRedirectUris?.Split(',');
    }
}
