/*
 * Migration step that the container holds under its own class name as key. Its Migrate does no
 * work and always reports success by returning true.
 */
namespace IdentityServer.Services.Migration.Common
{
    using Microsoft.Extensions.DependencyInjection;
    using IdentityServer.Resources;
    using Microsoft.Extensions.Logging;
    using IdentityServer.Services.Migration.Abstractions;
    using Microsoft.Extensions.Options;

    public class AddPELDAFENExternalSourceUserMigration : Abstractions.IMigrationService
    {
        public bool Migrate()
        {
            return true;
        }
    }
}
