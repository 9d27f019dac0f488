/*
 * Admin API for managing identity users and inbound clients. The class-level filter allows it only
 * to tokens holding the "Initializer" role. Each user action looks up the user by name and returns
 * 404 when none exists. It then runs one UserManager operation and passes the IdentityResult to
 * HandleResult. HandleResult maps success to 200 and failure to a logged 400, both with the result
 * as the body.
 */
using System;
using System.Threading.Tasks;
using IdentityServer.Code;
using IdentityServer.Models.Authentication;
using IdentityServer.Models.Client;
using IdentityServer.Services.Abstractions;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace IdentityServer.Controllers
{
    /// <summary>
    /// Applies to every action here, so each call needs a valid JWT with this role.
    /// </summary>
    [AuthorizeActionFilter("Initializer")]
    [ApiController]
    [Route("[controller]")]
    public class AuthenticationController : ControllerBase
    {
        private readonly UserManager<User> userManager;

        private readonly ILogger logger;

        public AuthenticationController(
            UserManager<User> userManager,
            ILogger logger)
        {
            this.userManager = userManager;
            this.logger = logger;
        }

        /// <summary>
        /// Create a new user.
        /// </summary>
        /// <param name="model">The user data.</param>
        [HttpPost("[action]")]
        public async Task<ActionResult<IdentityResult>> CreateUserAsync(AuthenticationModel model)
        {
            logger.LogInformation($"Creating user '{model.UserName}'...");

            // The password goes to UserManager's validators, so a weak or duplicate user name
            // fails and reaches HandleResult as a 400.
            var result = await userManager.CreateAsync(new User { UserName = model.UserName, Email = model.Email }, model.Password);

            return HandleResult(result);
        }

        /// <summary>
        /// Change the password of a user.
        /// </summary>
        /// <param name="model">The user data.</param>
        [HttpPost("[action]")]
        public async Task<ActionResult<IdentityResult>> ChangePasswordAsync(ChangePasswordModel model)
        {
            logger.LogInformation($"Changing password of user '{model.UserName}'...");

            var user = await userManager.FindByNameAsync(model.UserName);
            if (user == null)
            {
                logger.LogInformation($"User '{model.UserName}' was not found.");

                return NotFound();
            }

            // Needs the correct current password. A mismatch comes back as a failed result, not a
            // 404.
            var result = await userManager.ChangePasswordAsync(user, model.CurrentPassword, model.NewPassword);

            return HandleResult(result);
        }

        /// <summary>
        /// Reset the password of a user forcefully.
        /// </summary>
        /// <param name="model">The user data.</param>
        [HttpPost("[action]")]
        public async Task<ActionResult<IdentityResult>> ResetPasswordAsync(ChangePasswordModel model)
        {
            // Unlike ChangePasswordAsync, this path never checks the current password.
            logger.LogInformation($"Resetting password of user '{model.UserName}'...");

            var user = await userManager.FindByNameAsync(model.UserName);
            if (user == null)
            {
                logger.LogInformation($"User '{model.UserName}' was not found.");

                // Unlike the other actions, this 404 carries a failed IdentityResult with code
                // "UserNotFound" as its body.
                return NotFound(IdentityResult.Failed(new IdentityError() { Code = "UserNotFound", Description = $"User '{model.UserName}' could not be found." }));
            }

            // The reset token is created and used at once, so the password can be forced without
            // any mail round trip.
            var token = await userManager.GeneratePasswordResetTokenAsync(user);
            var result = await userManager.ResetPasswordAsync(user, token, model.NewPassword);

            return HandleResult(result);
        }

        /// <summary>
        /// Set the e-mail address of a user to confirmed.
        /// </summary>
        /// <param name="model">The user data.</param>
        [HttpPost("[action]")]
        public async Task<ActionResult<IdentityResult>> SetEmailConfirmedAsync(UserModel model)
        {
            logger.LogInformation($"Setting e-mail confirmed for user '{model.UserName}'...");

            var user = await userManager.FindByNameAsync(model.UserName);
            if (user == null)
            {
                logger.LogInformation($"User '{model.UserName}' was not found.");

                return NotFound();
            }

            // Setting the flag alone only changes the in-memory user; UpdateAsync below writes it
            // to the store.
            user.EmailConfirmed = true;

            var result = await userManager.UpdateAsync(user);

            return HandleResult(result);
        }

        /// <summary>
        /// Delete a user.
        /// </summary>
        /// <param name="model">The user data.</param>
        [HttpPost("[action]")]
        public async Task<ActionResult<IdentityResult>> DeleteUserAsync(UserModel model)
        {
            logger.LogInformation($"Deleting user '{model.UserName}'...");

            var user = await userManager.FindByNameAsync(model.UserName);
            if (user == null)
            {
                logger.LogInformation($"User '{model.UserName}' was not found.");

                return NotFound();
            }

            var result = await userManager.DeleteAsync(user);

            return HandleResult(result);
        }

        /// <summary>
        /// Create an inbound client, or replace the secret of an existing one.
        /// </summary>
        /// <param name="model">The client id and secret.</param>
        [HttpPost("[action]")]
        public async Task<ActionResult<IdentityResult>> CreateInboundClientAsync(ClientModel model, [FromServices] IClientService clientService)
        {
            // The service comes from action injection, so only this action resolves it.
            logger.LogInformation($"Creating inbound client '{model.Id}'...");

            await clientService.SaveInboundClientAsync(model);

            // Always reports success once the save returns. An exception from the service is not
            // caught here.
            return HandleResult(IdentityResult.Success);
        }

        /// <summary>
        /// Shared mapping from IdentityResult to an HTTP response. Failures are logged with their
        /// joined error codes and descriptions.
        /// </summary>
        private ActionResult<IdentityResult> HandleResult(IdentityResult result)
        {
            if (result.Succeeded)
            {
                return Ok(result);
            }

            var errorMessage = result.GetErrorMessage();
            logger.LogError(errorMessage);

            return BadRequest(result);
        }
    }
}
