/*
 * Settings classes that hold values read from configuration. IdentityServerConfig gathers the
 * database connections, token lifetimes, MFA, URL and client settings, and nests DbConfig,
 * Credentials and ClientConfig instances; MaxMindConfig holds the settings for downloading the
 * geolocation database. Startup fills IdentityServerConfig key by key and binds MaxMindConfig from
 * its own section. Three members compute their values each time they are read instead of storing
 * them.
 */
namespace IdentityServer
{
    using System;

    public class Credentials
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    public class DbConfig
    {
        public string ConnectionString { get; set; }
    }


    public class ClientConfig
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public int AccessTokenLifetime { get; set; }
        public string RedirectUris { get; set; }
        public string PostLogoutRedirectUris { get; set; }
        /// <summary>
        /// Splits the comma-separated list, trims each entry and drops the empty ones, so " a , ,b"
        /// yields ["a","b"]. A null RedirectUris yields null, and an empty string yields an empty
        /// array; Startup's empty-string default therefore gives an empty array.
        /// </summary>
        public String[] RedirectUriList => this.RedirectUris?.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        /// <summary>
        /// Uses the same splitting rule as RedirectUriList, applied to PostLogoutRedirectUris.
        /// </summary>
        public String[] PostLogoutRedirectUriList => this.PostLogoutRedirectUris?.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    }

    public class IdentityServerConfig
    {
        public DbConfig DbConfig { get; set; }
        public DbConfig HupDbConfig { get; set; }
        public DbConfig ConfigurationStoreDbConfig { get; set; }
        public DbConfig OperationalStoreDbConfig { get; set; }
        public string CookieCulture { get; set; }
        public string Issuer { get; set; }
        public string ValidAudience { get; set; }
        public string PrivateKey { get; set; }
        public string PublicKey { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string VelvotoConnectionString { get; set; }
        public int AccessTokenLifetime { get; set; }
        public int RefreshTokenLifetime { get; set; }
        public Credentials InitializerUser { get; set; }
        public string MfaTotpLabel { get; set; }
        public string ValnotorClientUrl { get; set; }
        public string ValnotorApiUrl { get; set; }
        public int MfaSetupSleepDays { get; set; }
        public int MfaDeviceRememberDays { get; set; }
        public string DefaultReturnPath { get; set; }
        public string AllowedOrigins { get; set; }
        public ClientConfig InboundApiClientConfig { get; set; }
        public int SessionTimeoutMinutes { get; set; }
        public Credentials PELDAFENExternalSourceUser { get; set; }
        public bool DeactivateUserForOutgoingDomainFilter { get; set; }
        public string GoogleTagManagerId { get; set; }
        public ClientConfig MobileAppClientConfig { get; set; }
    }



    public class MaxMindConfig
    {
        public string DbDownloadUrlPlaceholder { get; set; }
        public string LicenseKey { get; set; }
        public string RelativeDatabasePath { get; set; }
        /// <summary>
        /// Number of days the downloaded database file counts as current, measured from the file's
        /// creation time.
        /// </summary>
        public int DbFileCacheDays { get; set; }

        /// <summary>
        /// Replaces every "{licenseKey}" token with LicenseKey; a null DbDownloadUrlPlaceholder
        /// throws NullReferenceException, and a null LicenseKey removes the token.
        /// </summary>
        public string DbDownloadUrl => this.DbDownloadUrlPlaceholder.Replace("{licenseKey}", this.LicenseKey);
    }
}
