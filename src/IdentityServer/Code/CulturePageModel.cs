/*
 * Page model whose parameterless and page-name RedirectToPage overloads copy the current "culture"
 * route value into the redirect, so the target page keeps the same culture prefix.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace IdentityServer.Code
{
    public class CulturePageModel : PageModel
    {
        public override RedirectToPageResult RedirectToPage()
        {
            return base.RedirectToPage(new { culture = RouteData.Values["culture"] });
        }

        public override RedirectToPageResult RedirectToPage(string pageName)
        {
            return base.RedirectToPage(pageName, new { culture = RouteData.Values["culture"] });
        }
    }
}
