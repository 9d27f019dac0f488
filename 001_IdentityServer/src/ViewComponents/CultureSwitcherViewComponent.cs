namespace IdentityServer.ViewComponents
{
    using System.Linq;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;

    public partial class CultureSwitcherViewComponent : ViewComponent
    {
        public IViewComponentResult Invoke()
        {
            // Only the culture names are passed to the view.
            var supportedCultures = this.requestLocalizationOptions.SupportedUICultures.Select(c => c.Name).ToArray();
            var model = new IdentityServer.Models.Dashboard.CultureSwitcherModel()
            {
                Cultures = supportedCultures,
                SelectedCulture = this.HttpContext.Request.GetTypedHeaders().Cookie.FirstOrDefault(c => c.Name == ".AspNetCore.Culture")?.ToString()?[5..7] ?? "en"
            };

            return this.View("/Views/Shared/Components/CultureSwitcher/Default.cshtml", model);
        }
    }
}
