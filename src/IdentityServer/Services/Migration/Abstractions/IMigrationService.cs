/*
 * Contract for one migration step that reports a boolean outcome.
 */
namespace IdentityServer.Services.Migration.Abstractions
{
    public interface IMigrationService
    {
        bool Migrate();
    }
}
