/*
 * Settings for the identity server: database connections, token signing and lifetimes, MFA and
 * session defaults, URLs, and the client configurations that ProfileService checks.
 */
namespace IdentityServer
{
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
        /// <summary>
        /// ProfileService compares the requesting client with this id; this client and the mobile
        /// app client get claims for the default user only.
        /// </summary>
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        /// <summary>
        /// Template in which ProfileService replaces {DatabaseName} with a company's database name
        /// before encrypting the result into the dbs claim.
        /// </summary>
        public string VelvotoConnectionString { get; set; }

        public int AccessTokenLifetime { get; set; }
        public int RefreshTokenLifetime { get; set; }

        /// <summary>
        /// Defaults apply when configuration leaves these values unset.
        /// </summary>
        public string MfaTotpLabel { get; set; } = "Valnotor";
        public int MfaSetupSleepDays { get; set; } = 14;
        public int MfaDeviceRememberDays { get; set; } = 7;

        public int SessionTimeoutMinutes { get; set; } = 125;
        /// <summary>
        /// A login with this user name gets only the database claim for the requested company.
        /// </summary>
        public Credentials InitializerUser { get; set; }
        public string ValnotorClientUrl { get; set; }        
        public string ValnotorApiUrl { get; set; }
        public string DefaultReturnPath { get; set; }
        public string AllowedOrigins { get; set; }
        public ClientConfig InboundApiClientConfig { get; set; }
        public Credentials PELDAFENExternalSourceUser { get; set; }        
        /// <summary>
        /// When true, ProfileService marks users as inactive if the SMTP settings reject their
        /// email domain.
        /// </summary>
        public bool DeactivateUserForOutgoingDomainFilter { get; set; }
        public string GoogleTagManagerId { get; set; }
        public ClientConfig MobileAppClientConfig { get; set; }
    }
}
