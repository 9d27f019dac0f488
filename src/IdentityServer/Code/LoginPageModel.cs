/*
 * Base page model for login pages. It exposes client URLs taken from config and manages two
 * cookies. The "MfaSetupAsk" cookie's presence suppresses the MFA setup prompt for a configured
 * number of days. The "returnUrl" cookie is removed on redirect. Cookies are removed by rewriting
 * them with an expiry in the past.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace IdentityServer.Code
{
    public class LoginPageModel : CulturePageModel
    {
        protected readonly IdentityServerConfig _config;

        public LoginPageModel(IdentityServerConfig config)
        {
            _config = config;

            AtlantoUrl = _config.ValnotorClientUrl;
            DefaultReturnUrl = _config.ValnotorClientUrl + _config.DefaultReturnPath;
        }

        public string AtlantoUrl { get; set; }

        public string DefaultReturnUrl { get; set; }

        public bool RegistrationSuccess { get; set; }

        public bool MfaSetupAsk
        {
            // True while the cookie is absent. It reads the request, so a cookie set by
            // SleepMfaSetup takes effect only on the next request.
            get { return !Request.Cookies.ContainsKey("MfaSetupAsk"); }
        }

        protected void SleepMfaSetup()
        {
            // With MfaSetupSleepDays at 7, the cookie expires seven days from now in UTC, and the
            // prompt returns after that.
            DateTime expirationTime = DateTime.UtcNow.AddDays(_config.MfaSetupSleepDays);
            Response.Cookies.Append("MfaSetupAsk", "", new CookieOptions() { Expires = expirationTime });
        }

        protected void ClearMfaSetup()
        {
            if (!MfaSetupAsk)
            {
                // An expiry two days in the past makes the browser drop the cookie. This runs only
                // when the request actually carried it.
                DateTime expirationTime = DateTime.UtcNow.AddDays(-2);
                Response.Cookies.Append("MfaSetupAsk", "", new CookieOptions() { Expires = expirationTime });
            }
        }

        protected IActionResult RedirectAndClearReturnUrlCookie(string url)
        {
            DateTime expirationTime = DateTime.UtcNow.AddDays(-2);
            Response.Cookies.Append("returnUrl", "", new CookieOptions() { Expires = expirationTime });
            return Redirect(url);
        }
    }
}
