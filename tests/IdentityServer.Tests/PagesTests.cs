/*
 * Requests pages from the test host and checks response headers, culture links, authorization
 * redirects and ReturnUrl handling. GetPage is the shared helper: it asserts the status and the
 * two framing headers on every response, then returns the body for 200 or the redirect target
 * otherwise. Each test builds its own IdentityServerFactory and disposes it at the end.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Xunit;

namespace IdentityServer.Tests;

public class PagesTests
{
    /// <summary>
    /// Every response, redirects included, must carry both framing headers, so each call also tests
    /// them.
    /// </summary>
    static async Task<string> GetPage(HttpClient client, string url, HttpStatusCode status = HttpStatusCode.OK)
    {
        var response = await client.GetAsync(url);
        Assert.Equal(status, response.StatusCode);
        Assert.Equal("frame-ancestors 'none'", response.Headers.GetValues("Content-Security-Policy").Single());
        Assert.Equal("SAMEORIGIN", response.Headers.GetValues("X-Frame-Options").Single());
        // For a redirect, the Location path and query are returned so callers can check the
        // target; a missing Location header makes this throw.
        return status == HttpStatusCode.OK ? await response.Content.ReadAsStringAsync() : response.Headers.Location.PathAndQuery;
    }

    [Fact]
    public async Task ErrorAndAccessDeniedRenderWithTheCultureSwitcher()
    {
        using var factory = new IdentityServerFactory();
        var client = factory.CreateClient();

        // The error page must render a code element with non-empty text.
        Assert.Matches("<code>[^<]+</code>", await GetPage(client, "/Error?errorId=x"));
        var page = await GetPage(client, "/Account/AccessDenied");
        // Without a culture prefix the page is in de-CH, which is marked current; the other three
        // links switch the culture.
        Assert.Contains("<a href=\"/de-CH/Account/AccessDenied\" aria-current=\"true\">", page);
        Assert.Contains("<a href=\"/de/Account/AccessDenied\">", page);
        Assert.Contains("<a href=\"/en-US/Account/AccessDenied\">", page);
        Assert.Contains("<a href=\"/en/Account/AccessDenied\">", page);
    }

    [Fact]
    public async Task ClosedPolicyRefusesAnonymousAndSignedInUsers()
    {
        using var factory = new IdentityServerFactory();
        // Redirects are not followed, so GetPage sees the 302 and returns its target.
        var client = factory.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

        // An anonymous request is sent to the login page.
        Assert.StartsWith("/Account/Login?ReturnUrl=", await GetPage(client, "/Account/ConfirmEmail?userId=a&code=b", HttpStatusCode.Redirect));

        // A signed-in user, as the Identity cookie carries one; issued now, so its security stamp is
        // not checked against the database.
        var cookie = factory.Services.GetRequiredService<IOptionsMonitor<CookieAuthenticationOptions>>().Get(IdentityConstants.ApplicationScheme);
        var user = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, "a")], IdentityConstants.ApplicationScheme));
        // The ticket is protected with the host's own cookie format, so the host accepts it as an
        // Identity cookie for user id a.
        var ticket = cookie.TicketDataFormat.Protect(new AuthenticationTicket(user, new AuthenticationProperties { IssuedUtc = DateTimeOffset.UtcNow }, IdentityConstants.ApplicationScheme));
        client.DefaultRequestHeaders.Add("Cookie", $"{cookie.Cookie.Name}={ticket}");
        // A signed-in user is sent to AccessDenied rather than to login, so the policy refuses
        // every user.
        Assert.StartsWith("/Account/AccessDenied?ReturnUrl=", await GetPage(client, "/Account/ConfirmEmailChange?userId=a&email=b&code=c", HttpStatusCode.Redirect));
    }

    [Fact]
    public async Task ProtocolRelativeReturnUrlIsReplacedByTheDefaultReturnPath()
    {
        using var factory = new IdentityServerFactory();
        // EchoReturnUrl adds a catch-all endpoint that writes back the ReturnUrl it receives. A
        // local path arrives unchanged. A protocol-relative one, which a browser would resolve to
        // another host, arrives as dashboard.
        var client = factory.WithWebHostBuilder(b => b.ConfigureServices(s => s.AddTransient<IStartupFilter, EchoReturnUrl>())).CreateClient();

        Assert.Equal("/account", await client.GetStringAsync("/echo/x?ReturnUrl=/account"));
        Assert.Equal("dashboard", await client.GetStringAsync("/echo/x?ReturnUrl=//other.example/account"));
    }

    /// <summary>Answers a request that no page or controller takes with the ReturnUrl it got.</summary>
    private sealed class EchoReturnUrl : IStartupFilter
    {
        public Action<IApplicationBuilder> Configure(Action<IApplicationBuilder> next) => app =>
        {
            // next(app) runs first, so the app's whole pipeline is in place and app.Run only
            // answers requests that nothing earlier handled.
            next(app);
            app.Run(context => context.Response.WriteAsync(context.Request.Query["ReturnUrl"].ToString()));
        };
    }

    [Fact]
    public async Task CulturePrefixRoutesToThePageInThatCulture()
    {
        using var factory = new IdentityServerFactory();
        var client = factory.CreateClient();

        // A culture prefix reaches the same pages as the plain path.
        Assert.Matches("<code>[^<]+</code>", await GetPage(client, "/de-CH/Error?errorId=x"));
        // Under /en, the en link is the one marked current.
        Assert.Contains("<a href=\"/en/Account/AccessDenied\" aria-current=\"true\">", await GetPage(client, "/en/Account/AccessDenied"));
        // A one-segment path is a page, not the start page in a culture of that name.
        Assert.Contains("<p>Failed</p>", await GetPage(client, "/Feedback?type=Error&msg=Failed"));
    }
}
