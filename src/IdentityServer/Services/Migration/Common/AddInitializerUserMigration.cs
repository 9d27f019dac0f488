/*
 * Ensures that the configured initializer user exists and carries a Role claim with the value
 * "Initializer". Each piece is created only when it is missing, so repeated runs leave an existing
 * setup unchanged. Every UserManager call is blocked on synchronously because Migrate returns a
 * plain bool.
 */
namespace IdentityServer.Services.Migration.Common
{
    using System.Linq;
    using IdentityServer.Code;
    using IdentityServer.Services.Migration.Abstractions;
    using IdentityServer.Services;
    using Microsoft.AspNetCore.Identity;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Logging;
    using System.Security.Claims;

    public class AddInitializerUserMigration : IMigrationService
    {
        private readonly UserManager<User> userManager;

        private readonly ILogger<AddInitializerUserMigration> logger;
        
        private readonly IdentityServerConfig config;

        public AddInitializerUserMigration(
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
            IdentityResult identityResult = null;
            // The name lookup decides whether to create the user or to reuse the existing one. The
            // stored password of an existing user is neither checked nor changed.
            User user = this.userManager.FindByNameAsync(this.config.InitializerUser.UserName).GetAwaiter().GetResult();

            if (user == null)
            {
                this.logger.LogInformation("Creating user '" + this.config.InitializerUser.UserName +
                                           "'...");

                identityResult = this.userManager.CreateAsync(new User
                {
                    UserName = this.config.InitializerUser.UserName
                }, this.config.InitializerUser.Password).GetAwaiter().GetResult();

                // A failed creation returns false here, before any claim is read or added.
                if (!identityResult.Succeeded)
                {
                    this.logger.LogError("Creating user failed: " + identityResult.GetErrorMessage());
                    return false;
                }

                // The user is read back from the store so that the claim steps below work on the
                // persisted record.
                user = this.userManager.FindByNameAsync(this.config.InitializerUser.UserName).GetAwaiter().GetResult();
            }
            else
            {
                this.logger.LogInformation("User '" + this.config.InitializerUser.UserName +
                                           "' already created.");
            }

            var claims = this.userManager.GetClaimsAsync(user).GetAwaiter().GetResult();
            var claimType = ClaimTypes.Role;
            var role = "Initializer";
            // The claim is added only when no existing claim matches both type and value, so a
            // second run does not add a duplicate.
            if (!claims.Any(claim => claim.Type == claimType && claim.Value == role))
            {
                this.logger.LogInformation("Adding role '" + role + "' to user '" + this.config.InitializerUser.UserName + "'.");

                identityResult = this.userManager.AddClaimAsync(user,
                    new Claim(claimType, role)).GetAwaiter().GetResult();

                // A failure to add the role is only logged. The method still returns true, the
                // same result as full success.
                if (!identityResult.Succeeded)
                {
                    this.logger.LogError("Adding role failed: " + identityResult.GetErrorMessage());
                }
            }

            return true;
        }
    }
}
