/*
 * Confirms a user's email from a link carrying the user id and a Base64Url-encoded token, then
 * renders the page with the outcome in StatusMessage. The page sits under the "Closed" policy,
 * which Startup defines to reject every request.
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
using Microsoft.Extensions.Options;
using Serilog;

namespace IdentityServer.Pages.Account;

[Authorize("Closed")]
public class ConfirmEmailModel(UserManager<User> userManager) : CulturePageModel
{
    [TempData]
    public string StatusMessage { get; set; }

    public async Task<IActionResult> OnGetAsync(string userId, string code)
    {
        if (userId == null || code == null)
            return RedirectToPage("/Index");

        var user = await userManager.FindByIdAsync(userId);
        if (user == null)
            return RedirectToPage("/Error");

        // The token arrives as Base64Url of its UTF-8 bytes and must be turned back into the exact
        // text UserManager issued, or ConfirmEmailAsync reports failure.
        code = Encoding.UTF8.GetString(WebEncoders.Base64UrlDecode(code));
        var result = await userManager.ConfirmEmailAsync(user, code);
        StatusMessage = result.Succeeded ? "Thank you for confirming your email." : "Error confirming your email.";
        return Page();
    }
}
