/*
 * Migration step that the container holds under its own class name as key. Its Migrate does no
 * work and always reports success by returning true.
 */
namespace IdentityServer.Services.Migration.ConfigurationDB
{
    using Microsoft.Extensions.DependencyInjection;
    using IdentityServer.Resources;
    using Microsoft.Extensions.Logging;
    using Migration.Abstractions;
    using IdentityServer4.EntityFramework.DbContexts;

    public class AddCustomScopesForInboundApiMigrationService :  Abstractions.IMigrationService
    {
        public bool Migrate()
        {
            return true;
        }
    }
}
