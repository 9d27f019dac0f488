/*
 * Creates the user named in the configured external-source credentials if no user with that name
 * exists, blocking on each UserManager call. Unlike the initializer migration, it adds no claims.
 * It returns false both when the user already exists and when creation fails.
 */
namespace IdentityServer.Services.Migration.Common
{
    using IdentityServer.Code;
    using IdentityServer.Services.Migration.Abstractions;
    using Microsoft.AspNetCore.Identity;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Logging;

    public class AddPELDAFENExternalSourceUserMigration : IMigrationService
    {
        private readonly UserManager<User> userManager;

        private readonly ILogger<AddInitializerUserMigration> logger;

        private readonly IdentityServerConfig config;

        public AddPELDAFENExternalSourceUserMigration(
            UserManager<User> userManager,
            ILogger<AddInitializerUserMigration> logger,
            IdentityServerConfig config)
        {
            this.userManager = userManager;
            this.logger = logger;
            this.config = config;
        }

        public bool Migrate()
        {
            IdentityResult identityResult;
            User user = this.userManager.FindByNameAsync(this.config.PELDAFENExternalSourceUser.UserName).GetAwaiter()
                .GetResult();

            // An existing user ends the method with false after an information log, and its
            // password is left untouched.
            if (user != null)
            {
                this.logger.LogInformation("User '" + this.config.PELDAFENExternalSourceUser.UserName +
                                      "' already created.");
                return false;
            }

            this.logger.LogInformation("Creating user '" + this.config.PELDAFENExternalSourceUser.UserName +
                                  "'...");

            identityResult = this.userManager.CreateAsync(new User
            {
                UserName = this.config.PELDAFENExternalSourceUser.UserName
            }, this.config.PELDAFENExternalSourceUser.Password).GetAwaiter().GetResult();

            if (!identityResult.Succeeded)
            {
                this.logger.LogError("Creating user failed: " + identityResult.GetErrorMessage());
                return false;
            }

            // Reached only when the user was newly created during this run.
            return true;
        }
    }
}
