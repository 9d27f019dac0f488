/*
 * Migration step that the container holds under its class name as key. Its Migrate does no work
 * and always returns true.
 */
namespace IdentityServer.Services.Migration.ConfigurationDB
{
    using Microsoft.Extensions.DependencyInjection;
    using IdentityServer.Resources;
    using Microsoft.Extensions.Logging;
    using IdentityServer.Services.Migration.Abstractions;

    public class AddInboundApiClientMigrationService : Abstractions.IMigrationService
    {
        public bool Migrate()
        {
            return true;
        }
    }
}
