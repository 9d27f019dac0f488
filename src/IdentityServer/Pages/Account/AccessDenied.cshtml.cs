/*
 * Page model for the access-denied page; its GET handler only renders the page.
 */
using IdentityServer.Code;

namespace IdentityServer.Pages.Account;

public class AccessDeniedModel : CulturePageModel
{
    public void OnGet()
    {
    }
}
