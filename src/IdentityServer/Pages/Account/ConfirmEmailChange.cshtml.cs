/*
 * Completes an email change from a confirmation link: ChangeEmailAsync checks the decoded token
 * and sets the new address, the user name is then set to that address, and the sign-in cookie is
 * refreshed. Missing parameters go to /Index and an unknown user gets a 404; every other outcome
 * redirects to /Feedback. Like ConfirmEmail, it sits under the "Closed" policy that rejects every
 * request.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Threading.Tasks;
using IdentityServer.Code;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.WebUtilities;

namespace IdentityServer.Pages.Account;

[Authorize("Closed")]
public class ConfirmEmailChangeModel(UserManager<User> userManager, SignInManager<User> signInManager) : CulturePageModel
{
    [TempData]
    public string StatusMessage { get; set; }

    public async Task<IActionResult> OnGetAsync(string userId, string email, string code)
    {
        if (userId == null || email == null || code == null)
            return RedirectToPage("/Index");

        var user = await userManager.FindByIdAsync(userId);

        if (user == null)
            return NotFound($"Unable to load user with ID '{userId}'.");

        code = Encoding.UTF8.GetString(WebEncoders.Base64UrlDecode(code));
        var result = await userManager.ChangeEmailAsync(user, email, code);

        if (result.Succeeded)
        {
            // The user name follows the email, so it is updated only after the email change
            // succeeded; if this step fails the new email remains and an error is shown.
            var setUserNameResult = await userManager.SetUserNameAsync(user, email);
            if (!setUserNameResult.Succeeded)
                return RedirectToPage("/Feedback", new { type = "Error", msg = "Failed to set Username." });

            // Reissues the cookie so the signed-in principal carries the new name and email.
            await signInManager.RefreshSignInAsync(user);
            StatusMessage = "Thank you for confirming your email change.";
            return RedirectToPage("/Feedback", new { type = "EmailConfirmedAfterRegistration" });
        }
        StatusMessage = "Error changing email.";
        return RedirectToPage("/Feedback", new { type = "Error", msg = StatusMessage });
    }
}
