/*
 * Sets up the app's services and request pipeline. ConfigureServices binds IdentityServerConfig
 * and MaxMindConfig, registers four Npgsql DbContexts, ASP.NET Identity, IdentityServer signed
 * with an RSA key from configuration, localization, sessions and Brotli compression;
 * ConfigureContainer adds the Autofac module. Configure orders the middleware: forwarded headers,
 * a log correlation scope, a header and ReturnUrl filter, a status-code step, error handling,
 * static files, compression, routing, IdentityServer, authentication, authorization, localization
 * and the endpoints.
 */
using System;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using Autofac;
using Data;
using IdentityServer.Code;
using IdentityServer4;
using IdentityServer4.EntityFramework.DbContexts;
using IdentityServer4.Extensions;
using IdentityServer4.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.HttpOverrides;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Localization.Routing;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.ResponseCompression;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using Microsoft.IdentityModel.Tokens;
using Serilog;
using Serilog.Context;

namespace IdentityServer;

public partial class Startup
{
    public Startup(IConfiguration configuration) => Configuration = configuration;

    public IConfiguration Configuration { get; }

    public void ConfigureServices(IServiceCollection services)
    {
        services.AddControllersWithViews()
            .AddDataAnnotationsLocalization()
            .AddViewLocalization(LanguageViewLocationExpanderFormat.Suffix);

        services.AddRazorPages(o => o.Conventions.Add(new CultureTemplatePageRouteModelConvention()));
        // No request meets "Closed", so the pages marked with it stay closed.
        services.AddAuthorization(o => o.AddPolicy("Closed", p => p.RequireAssertion(_ => false)));

        services.AddOptions<MvcOptions>()
            .Configure((MvcOptions mvcOptions, IStringLocalizerFactory sloc, IWebHostEnvironment env, IConfiguration config) =>
            {
                string[] CustomModelBindingErrors = new[]{
                    "The value '' is invalid.",
                    "The value '{0}' is not valid.",
                    "The field {0} must be a number.",
                    "The value '{0}' is not valid for {1}.",
                    "The {0} field is required.",
                    "Ein Wert für das Feld „{0}“ muss angegeben werden.",
                    "Der Wert „{0}“ ist ungültig.",
                    "Der Wert muss eine Zahl sein.",
                    "Das Feld „{0}“ muss eine Zahl sein."
                };

                foreach (var err in CustomModelBindingErrors)
                    mvcOptions.ModelBindingMessageProvider.SetValueMustNotBeNullAccessor(_ => err);
            });

        services.AddSession(options =>
        {
            options.IdleTimeout = TimeSpan.FromMinutes(1);
        });

        services.AddHttpContextAccessor();

        // Set here, not in UseRequestLocalization, so the culture switcher reads the same options.
        services.Configure<RequestLocalizationOptions>(options =>
        {
            // de-CH is used when no provider finds a supported culture;
            // ApplyCurrentCultureToResponseHeaders writes the chosen culture to the
            // Content-Language response header.
            options.AddSupportedCultures(new[] { "de-CH", "de", "en-US", "en" })
                .AddSupportedUICultures(new[] { "de-CH", "de", "en-US", "en" })
                .SetDefaultCulture("de-CH")
                .ApplyCurrentCultureToResponseHeaders = true;
            // The {culture} route value (CultureTemplatePageRouteModelConvention) comes first.
            options.RequestCultureProviders.Insert(0, new RouteDataRequestCultureProvider());
        });

        // Bound once here; this same instance becomes the injected singleton. If the section is
        // missing, Get returns null, and reading PrivateKey below throws, stopping startup.
        var idsConfig = Configuration.GetSection(nameof(IdentityServer)).Get<IdentityServerConfig>();
        services.AddSingleton(idsConfig);

        // Only the two IdentityServer store contexts take their migrations from this assembly; the
        // Identity and Hup contexts keep their default.
        var migrationsAssembly = typeof(Startup).Assembly.GetName().Name;
        services.AddDbContext<IdentityDbContext>(o => o.UseNpgsql(idsConfig.DbConfig.ConnectionString));
        services.AddDbContext<HupDbContext>(o => o.UseNpgsql(idsConfig.HupDbConfig.ConnectionString));
        services.AddDbContext<ConfigurationDbContext>(o => o.UseNpgsql(idsConfig.ConfigurationStoreDbConfig.ConnectionString, b => b.MigrationsAssembly(migrationsAssembly)));
        services.AddDbContext<PersistedGrantDbContext>(o => o.UseNpgsql(idsConfig.OperationalStoreDbConfig.ConnectionString, b => b.MigrationsAssembly(migrationsAssembly)));

        AddResponseCompressions(services);

        services.AddSingleton(Configuration.GetSection(nameof(MaxMindConfig)).Get<MaxMindConfig>());

        services.AddIdentity<User, IdentityRole>(configure => { })
                  .AddEntityFrameworkStores<IdentityDbContext>()
                  .AddDefaultTokenProviders();
        // The store holds users only (roles are user claims), so the factory without roles.
        services.AddScoped<IUserClaimsPrincipalFactory<User>, UserClaimsPrincipalFactory<User>>();

        services.ConfigureExternalCookie(configure => { });

        // PrivateKey must be Base64 of a PKCS#1 RSAPrivateKey; any other content throws, so
        // startup stops. This one key signs every token with RS256.
        var signingKey = RSA.Create();
        signingKey.ImportRSAPrivateKey(Convert.FromBase64String(idsConfig.PrivateKey), out _);

        // Identity Server config
        services
          .AddIdentityServer(x =>
                {
                    x.Authentication.CookieSlidingExpiration = true;
                    // With sliding expiration the cookie is renewed on requests, so a session ends
                    // after about SessionTimeoutMinutes of inactivity rather than at a fixed time.
                    x.Authentication.CookieLifetime = TimeSpan.FromMinutes(idsConfig.SessionTimeoutMinutes);
                    // #5331 https://github.com/aspnet/Announcements/issues/419 - SameSite for Chrome
                    x.Authentication.CookieSameSiteMode = SameSiteMode.Unspecified;         // needed for MS SSO
                    x.Authentication.CheckSessionCookieSameSiteMode = SameSiteMode.Unspecified; // needed for MS SSO
                })
          .AddRequiredPlatformServices()
          .AddAspNetIdentity<User>()
          .AddSigningCredential(new RsaSecurityKey(signingKey), IdentityServerConstants.RsaSigningAlgorithm.RS256);


        // custom services
        services.AddTransient<IProfileService, ProfileService>();
        // IdentityServer resolves IEventSink from this registration, so the events it raises reach
        // EventSink, which writes each one to the Serilog log.
        services.AddTransient<IEventSink, EventSink>();
    }

    public static void AddResponseCompressions(IServiceCollection services)
    {
        services.AddResponseCompression(options =>
        {
            // Only Brotli is offered; clients that don't accept br get uncompressed responses.
            // EnableForHttps allows compression over HTTPS as well.
            options.Providers.Clear();
            options.Providers.Add<BrotliCompressionProvider>();
            options.EnableForHttps = true;

            // The default text, JSON and script types, plus SVG, are compressed.
            var mimeTypes = ResponseCompressionDefaults.MimeTypes.ToList();
            mimeTypes.Add("image/svg+xml");

            options.MimeTypes = mimeTypes;
        });

        services.Configure<BrotliCompressionProviderOptions>(options =>
        {
            // Fastest gives up compression ratio for less CPU per response.
            options.Level = CompressionLevel.Fastest;
        });
    }

    public void ConfigureContainer(ContainerBuilder builder)
    {
        builder.RegisterModule(new IdentityServerModule(Configuration));
    }

    public void Configure(
        IApplicationBuilder app,
        IWebHostEnvironment env,
        IActionDescriptorCollectionProvider actionProvider)
    {
        // First, so HTTPS redirection, the token endpoint and authentication see the forwarded
        // scheme and host.
        app.UseForwardedHeaders(new ForwardedHeadersOptions
        {
            ForwardedHeaders = ForwardedHeaders.XForwardedHost | ForwardedHeaders.XForwardedProto,
            RequireHeaderSymmetry = false
        });

        // Runs before the other middleware so every later log line in the request carries its
        // TraceIdentifier as CorrelationId.
        app.Use(async (ctx, next) =>
        {
            using (LogContext.PushProperty("CorrelationId", ctx.TraceIdentifier))
            {
                await next();
            }
        });

        app.Use(async (context, next) =>
        {
            // Sets Access-Control-Allow-Origin to the server's own origin, built from the request
            // scheme and host after the forwarded headers have rewritten them.
            if (context.GetIdentityServerOrigin() is string origin)
                context.Response.Headers.Add("Access-Control-Allow-Origin", new StringValues(origin));

            // the ReturnUrl parameter is unsafe. verify that it's a valid URL.            
            string returnUrl = context.Request.GetRequestParameter("ReturnUrl");
            // Only relative URLs pass; an absolute or protocol-relative ("//host") ReturnUrl is
            // replaced by the configured DefaultReturnPath.
            if (!string.IsNullOrWhiteSpace(returnUrl) && (!Uri.IsWellFormedUriString(returnUrl, UriKind.Relative) || returnUrl.StartsWith("//")))
                context.Request.SetParameter("ReturnUrl", Configuration.GetSection(nameof(IdentityServer)).GetValue<string>("DefaultReturnPath"));

            // disallow frame sources
            context.Response.Headers.Add("Content-Security-Policy", new StringValues("frame-ancestors 'none'"));
            // Current browsers follow CSP frame-ancestors in place of X-Frame-Options; older ones
            // read only X-Frame-Options.
            context.Response.Headers.Add("X-Frame-Options", new StringValues("SAMEORIGIN"));

            // make sure extra IIS response headers are removed, if present (they shouldn't)
            context.Response.Headers.Remove("X-Powered-By");
            context.Response.Headers.Remove("X-AspNet-Version");

            // load Google-Tag code if it's in the Configuration
            var gtmId = Configuration.GetSection("IdentityServer").GetValue<string>("GoogleTagManagerId");
            // The id is read from configuration on every request and put in HttpContext.Items for
            // the views; when none is configured, the key stays absent.
            if (!String.IsNullOrWhiteSpace(gtmId))
                context.Items["GoogleTagManagerId"] = gtmId;

            await next();
        });

        app.Use(async (context, next) =>
        {
            switch (context.Response.StatusCode)
            {
                case 401:
                    context.Response.Redirect("/");
                    break;
                case 404:
                    context.Response.Redirect($"Home/Error/?id={context.TraceIdentifier}");
                    break;
                default:
                    await next();
                    break;
            }
        });

        if (env.IsDevelopment())
        {
            app.UseDeveloperExceptionPage();
            app.UseDatabaseErrorPage();
        }
        else
        {
            // Outside Development, an unhandled exception re-executes the request at /Error, which
            // is the ErrorModel page.
            app.UseExceptionHandler("/Error");
        }
        app.UseHttpsRedirection();
        app.UseStaticFiles();
        // Static files short-circuit before this point, so they are sent uncompressed; only
        // responses from later middleware go through compression.
        app.UseResponseCompression();

        // Routing comes first, so authorization knows the selected endpoint and its policy, such
        // as Closed, before the endpoint runs.
        app.UseRouting();
        app.UseIdentityServer();
        app.UseAuthentication();
        app.UseAuthorization();
        // Runs after routing, so the RouteDataRequestCultureProvider placed first in the options
        // can read the {culture} route value.
        app.UseRequestLocalization();

        app.UseEndpoints(endpoints =>
        {
            endpoints.MapRazorPages();
            endpoints.MapControllers();
            // Conventional controller routes require a user who passes the default policy, an
            // authenticated user; Razor pages and attribute-routed controllers keep only their own
            // attributes.
            endpoints
                .MapDefaultControllerRoute()
                .RequireAuthorization();
        });
    }
}
