/*
 * Handles account maintenance over POST: creating a user, changing a password given the current
 * one, and resetting it without the current one. Password fields arrive encrypted, are decrypted
 * through _aesService, and are passed to the Identity user manager. Its IdentityResult is
 * returned, so callers read Succeeded and Errors.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Identity;

namespace IdentityServer.Controllers
{
    [ApiController]
    [Route("[controller]")]
    public partial class AuthenticationController : ControllerBase
    {
        public class AuthenticationModel
        {
            public string UserName { get; set; }
            public string Email { get; set; }
            public string Password { get; set; }
        }

        public class ChangePasswordModel
        {
            public string UserName { get; set; }
            public string CurrentPassword { get; set; }
            public string NewPassword { get; set; }
        }

        public class ResetPasswordModel
        {
            public string UserName { get; set; }
            public string NewPassword { get; set; }
        }

        [HttpPost("[action]")]
        public async Task<ActionResult<IdentityResult>> CreateUserAsync([FromBody] AuthenticationModel model)
        {
            // A null Email falls back to UserName. Validation problems such as a taken user name
            // come back as a failed result, not as an exception.
            return new ActionResult<IdentityResult>(await _userManager.CreateAsync(new User
            {
                UserName = model.UserName,
                Email = model.Email ?? model.UserName
            }, _aesService.Decrypt(model.Password)));
        }

        [HttpPost("[action]")]
        public async Task<ActionResult<IdentityResult>> ChangePasswordAsync([FromBody] ChangePasswordModel model)
        {
            // A user name of "-1" gets 400 before any lookup.
            if (model.UserName == "-1")
                return new ActionResult<IdentityResult>(BadRequest());

            var user = await _userManager.FindByNameAsync(model.UserName);
            // An unknown user gets a default IdentityResult, with Succeeded false and no errors,
            // under status 200.
            if (user == null)
                return new ActionResult<IdentityResult>(
                    new IdentityResult());

            return new ActionResult<IdentityResult>(await _userManager.ChangePasswordAsync(
                user, _aesService.Decrypt(model.CurrentPassword), _aesService.Decrypt(model.NewPassword)));
        }

        [HttpPost("[action]")]
        public async Task<ActionResult<IdentityResult>> ResetPasswordAsync([FromBody] ChangePasswordModel model)
        {
            if (model.UserName == "-1")
                return new ActionResult<IdentityResult>(BadRequest());

            var user = await _userManager.FindByNameAsync(model.UserName);
            if (user == null)
                return new ActionResult<IdentityResult>(BadRequest());

            // The token is generated and consumed at once, so no current password is checked and
            // CurrentPassword in the model is ignored.
            var code = await _userManager.GeneratePasswordResetTokenAsync(user);
            return new ActionResult<IdentityResult>(await _userManager.ResetPasswordAsync(
                user, code, _aesService.Decrypt(model.NewPassword)));
        }
    }
}
