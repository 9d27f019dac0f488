/*
 * Settings holder for the identity server: one DbConfig connection string per database, the token
 * issuer and audience, key strings, client credentials, integer token lifetimes and an initializer
 * user name.
 */
namespace IdentityServer
{
    public class DbConfig
    {
        public string ConnectionString { get; set; }
    }

    public class IdentityServerConfig
    {
        public DbConfig DbConfig { get; set; }
        public DbConfig HupDbConfig { get; set; }
        public DbConfig ConfigurationStoreDbConfig { get; set; }
        public DbConfig OperationalStoreDbConfig { get; set; }
        /// <summary>
        /// ProfileService stamps this value as the issuer of the Company and UserProfile claims it
        /// adds.
        /// </summary>
        public string Issuer { get; set; }
        public string ValidAudience { get; set; }
        public string PrivateKey { get; set; }
        public string PublicKey { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string VelvotoConnectionString { get; set; }
        public int AccessTokenLifetime { get; set; }
        public int RefreshTokenLifetime { get; set; }
        public string InitializerUserName { get; set; }
    }
}
