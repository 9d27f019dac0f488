/*
 * Wraps one connection string; IdentityServerConfig holds one per database.
 */
namespace IdentityServer
{
    public class DbConfig
    {
        public string ConnectionString { get; set; }
    }
}
