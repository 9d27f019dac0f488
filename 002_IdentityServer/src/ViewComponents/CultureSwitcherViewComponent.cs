/*
 * Picks the culture passed to the shared culture switcher view: the cookie's first UI culture,
 * else the thread's UI culture, kept only if it is in a fixed list, otherwise
 * GlobalSettings.DefaultLocale.
 */
using System.Linq;
using System.Threading;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;

namespace IdentityServer.ViewComponents;

public class CultureSwitcherViewComponent : ViewComponent
{
    public IViewComponentResult Invoke()
    {
        string cookie = HttpContext.Request.Cookies[CookieRequestCultureProvider.DefaultCookieName];
        // An empty UI culture list yields a default StringSegment whose Value is null, so the
        // thread culture is used then as well.
        string culture = (cookie != null ? CookieRequestCultureProvider.ParseCookieValue(cookie)?.UICultures.FirstOrDefault().Value : null) ??
                         Thread.CurrentThread.CurrentUICulture.ToString();

        culture =
            culture is "de-CH" or "de-AT" or "de-DE" or "fr-CH" or "it-CH" or "en-US" or "ko-KR"
                ? culture
                : GlobalSettings.DefaultLocale;

        return View("~/Views/Shared/CultureSwitcher.cshtml", culture);
    }
}
