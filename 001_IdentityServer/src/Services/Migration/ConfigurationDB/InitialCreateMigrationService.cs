/*
 * Migration step whose Migrate does no work and always returns true.
 */
namespace IdentityServer.Services.Migration.ConfigurationDB
{
    using IdentityServer.Services.Migration.Abstractions;

    public class InitialCreateMigrationService : Abstractions.IMigrationService
    {
        public bool Migrate()
        {
            return true;
        }
    }
}
