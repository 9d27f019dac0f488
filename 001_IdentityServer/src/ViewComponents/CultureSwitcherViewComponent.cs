/*
 * View component that lists the supported UI cultures, marks the current culture from the ASP.NET
 * Core culture cookie, and renders the culture-switcher view.
 */
namespace IdentityServer.ViewComponents
{
    using System.Linq;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;

    public partial class CultureSwitcherViewComponent : ViewComponent
    {
        public IViewComponentResult Invoke()
        {
            var supportedCultures = this.requestLocalizationOptions.SupportedUICultures.Select(c => c.Name).ToArray();
            // Without the cookie, the selection falls back to "en". A cookie value shorter than
            // four characters makes the range throw.
            var model = new IdentityServer.Models.Dashboard.CultureSwitcherModel()
            {
                Cultures = supportedCultures,
                // The cookie's value reads "c=de-CH|uic=de-CH": the language follows "c=".
                SelectedCulture = this.HttpContext.Request.Cookies[".AspNetCore.Culture"]?[2..4] ?? "en"
            };

            // Uses an explicit view path, so the view is not looked up by the component's name.
            return this.View("/Views/Shared/Components/CultureSwitcher/Default.cshtml", model);
        }
    }
}
