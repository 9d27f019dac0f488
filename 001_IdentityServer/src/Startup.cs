/*
 * Sets up the web application's services and its request pipeline. ConfigureServices fills
 * IdentityServerConfig key by key from configuration, binds MaxMindConfig from its section, adds
 * Raygun only when a session secret is set, and registers MVC, a CORS policy, sessions and a
 * memory cache. ASP.NET Core then calls ConfigureContainer, which adds the Core, Data and
 * IdentityServer Autofac modules on top of these registrations. Configure orders the middleware:
 * forwarded headers, security headers, routing, CORS, IdentityServer, authentication, and finally
 * endpoints.
 */
using System;
using Autofac;
using Lorririx.CAF.Utilities.RestService;
using Core;
using Data;
using IdentityServer.ActionFilters;
using IdentityServer.ActionFilters.Abstractions;
using IdentityServer.ActionFilters.Middleware;
using IdentityServer.Authorization;
using IdentityServer.Authorization.Abstractions;
using IdentityServer.Resources;
using IdentityServer.Services;
using IdentityServer.Services.Migration.Abstractions;
using IdentityServer4.Configuration;
using IdentityServer4.EntityFramework.DbContexts;
using IdentityServer4.Services;
using MaxMind.GeoIP2;
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.HttpOverrides;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.Routing.Constraints;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Mindscape.Raygun4Net;
using Mindscape.Raygun4Net.AspNetCore;
using IdentityServer.Processors;
using IdentityServer.Services.Abstractions;
using Shared.Enums;
using Shared.Resources;

namespace IdentityServer
{
    public partial class Startup
    {
        /// <summary>
        /// The route constraint registered first is named after the lower-cased enum member name,
        /// "yyyymmdd", and mapped to RegexInlineRouteConstraint. Password hashing is set to 10000
        /// iterations.
        /// </summary>
        public void ConfigureServices(IServiceCollection services)
        {
            // Common Regex
            services.Configure<RouteOptions>(routeOptions =>
                routeOptions.ConstraintMap.Add(Enum.GetName(typeof(CommonRegex), CommonRegex.YYYYMMDD)?.ToLower(),
                    typeof(RegexInlineRouteConstraint)));

            // Register Services
            services.Configure<PasswordHasherOptions>(options => options.IterationCount = 10000);
            // Gives IdentityServer's check-session cookie a fixed name of its own instead of the
            // default one.
            services.Configure<IdentityServerOptions>(options => options.Authentication.CheckSessionCookieName = "IdentityServerSessionDDD");

            services.AddOptions();
            // The delegate runs when IOptions<IdentityServerConfig> is first read, not here.
            // Missing string keys fall back to empty strings, and missing numbers and flags fall
            // back to the defaults given on each line.
            services.Configure<IdentityServerConfig>(options =>
                {
                    // GetConnectionString reads the ConnectionStrings section, so a missing entry
                    // leaves ConnectionString null. The Config values below default to empty
                    // strings instead.
                    options.DbConfig = new DbConfig
                    {
                        ConnectionString = Configuration.GetConnectionString("IdentityServer"),
                    };

                    options.HupDbConfig = new DbConfig
                    {
                        ConnectionString = Configuration.GetConnectionString("Hup"),
                    };

                    options.ConfigurationStoreDbConfig = new DbConfig
                    {
                        ConnectionString = Configuration.GetConnectionString("ConfigurationStore"),
                    };

                    options.OperationalStoreDbConfig = new DbConfig
                    {
                        ConnectionString = Configuration.GetConnectionString("OperationalStore"),
                    };
                    options.Issuer = Configuration.GetValue<string>("Config:Issuer", string.Empty);
                    options.ValidAudience = Configuration.GetValue<string>("Config:ValidAudience", string.Empty);
                    options.ClientId = Configuration.GetValue<string>("Config:ClientId", string.Empty);
                    options.ClientSecret = Configuration.GetValue<string>("Config:ClientSecret", string.Empty);
                    options.VelvotoConnectionString = Configuration.GetConnectionString("Velvoto");
                    // A missing key gives 0, and the same holds for RefreshTokenLifetime below.
                    options.AccessTokenLifetime = Configuration.GetValue<int>("Config:AccessTokenLifetime", 0);
                    options.ValnotorApiUrl = Configuration.GetValue<string>("Config:ValnotorApiUrl", string.Empty);
                    options.ValnotorClientUrl = Configuration.GetValue<string>("Config:ValnotorClientUrl", string.Empty);
                    options.RefreshTokenLifetime = Configuration.GetValue<int>("Config:RefreshTokenLifetime", 0);
                    options.CookieCulture = Configuration.GetValue<string>("Config:CookieCulture", string.Empty);
                    options.InitializerUser = new Credentials()
                    {
                        UserName = Configuration.GetValue<string>("Config:InitializerUser:UserName", string.Empty),
                        Password = Configuration.GetValue<string>("Config:InitializerUser:Password", string.Empty),
                    };
                    options.PublicKey = Configuration.GetValue<string>("Config:PublicKey", string.Empty);
                    options.PrivateKey = Configuration.GetValue<string>("Config:PrivateKey", string.Empty);
                    options.MfaTotpLabel = Configuration.GetValue<string>("Config:MfaTotpLabel", string.Empty);
                    options.MfaSetupSleepDays = Configuration.GetValue<int>("Config:MfaSetupSleepDays", 0);
                    // Reads the value in two steps: Config:MfaDeviceRememberDaysConfigName names
                    // another key, and that key's integer is used. For example, if the name is
                    // "X:Days" and X:Days is 30, the result is 30. If that key is absent,
                    // Config:MfaDeviceRememberDays applies, and if that is absent too, the result
                    // is 0.
                    options.MfaDeviceRememberDays = Configuration.GetValue<int>(
                        Configuration.GetValue<string>("Config:MfaDeviceRememberDaysConfigName", string.Empty),
                        Configuration.GetValue<int>("Config:MfaDeviceRememberDays", 0));
                    options.DefaultReturnPath = Configuration.GetValue<string>("Config:DefaultReturnPath", string.Empty);
                    options.AllowedOrigins = Configuration.GetValue<string>("Config:AllowedOrigins", string.Empty);
                    // Client token lifetimes default to 3600 when the key is missing, unlike the
                    // top-level AccessTokenLifetime, which defaults to 0. The redirect lists stay
                    // comma-separated strings until ClientConfig splits them.
                    options.InboundApiClientConfig = new ClientConfig()
                    {
                        ClientId = Configuration.GetValue<string>("Config:InboundApiClientConfig:ClientId", string.Empty),
                        ClientSecret = Configuration.GetValue<string>("Config:InboundApiClientConfig:ClientSecret", string.Empty),
                        AccessTokenLifetime = Configuration.GetValue<int>("Config:InboundApiClientConfig:AccessTokenLifetime", 3600),
                        RedirectUris = Configuration.GetValue<string>("Config:InboundApiClientConfig:RedirectUris", string.Empty),
                        PostLogoutRedirectUris = Configuration.GetValue<string>("Config:InboundApiClientConfig:PostLogoutRedirectUris", string.Empty)
                    };
                    options.MobileAppClientConfig = new ClientConfig()
                    {
                        ClientId = Configuration.GetValue<string>("Config:MobileAppClientConfig:ClientId", string.Empty),
                        ClientSecret = Configuration.GetValue<string>("Config:MobileAppClientConfig:ClientSecret", string.Empty),
                        AccessTokenLifetime = Configuration.GetValue<int>("Config:MobileAppClientConfig:AccessTokenLifetime", 3600),
                        RedirectUris = Configuration.GetValue<string>("Config:MobileAppClientConfig:RedirectUris", string.Empty),
                        PostLogoutRedirectUris = Configuration.GetValue<string>("Config:MobileAppClientConfig:PostLogoutRedirectUris", string.Empty)
                    };
                    // Read from Config:SessionTimeout, not Config:SessionTimeoutMinutes, and set
                    // to 10 when the key is missing.
                    options.SessionTimeoutMinutes = Configuration.GetValue<int>("Config:SessionTimeout", 10);
                    // The user name key is spelled Username here and UserName for InitializerUser.
                    // Configuration keys match regardless of case, so both spellings read the same
                    // kind of value.
                    options.PELDAFENExternalSourceUser= new Credentials()
                    {
                        UserName = Configuration.GetValue<string>("Config:PELDAFENExternalSourceUser:Username", string.Empty),
                        Password = Configuration.GetValue<string>("Config:PELDAFENExternalSourceUser:Password", string.Empty),
                    };
                    options.DeactivateUserForOutgoingDomainFilter = Configuration.GetValue<bool>("Config:DeactivateUserForOutgoingDomainFilter", false);
                    options.GoogleTagManagerId = Configuration.GetValue<string>("Config:GoogleTagManagerId", string.Empty);
                }
            );

            // raygun settings

            // the raygun middleware intercepts all errors but should only be added
            // when the session secret is set to avoid log cluttering
            string secret = Configuration.GetSection("Config:SessionSecret").Value;
            // This is the same secret Program uses under NLB to name the encrypted secrets file.
            if (!string.IsNullOrEmpty(secret))
            {
                var raygun = Configuration.GetSection("Raygun");
                var raygunSettings = new RaygunSettings();
                // Copies the Raygun section's values onto the settings by property name. The bound
                // object is then added as a singleton.
                raygun.Bind(raygunSettings);

                services.AddSingleton(raygunSettings);
                services.AddRaygun(Configuration);
            }
            else
            {
                string error = TextResources.SessionSecretNotSet;
                // Without a secret, Raygun is not added, and the message text is registered as a
                // singleton string.
                services.AddSingleton(error);
            }

            // MaxMindConfig is bound by property name from this section, and IdentityServerModule
            // then exposes the bound value directly.
            var mmConfig = Configuration.GetSection("Config:MaxMindConfig");
            services.Configure<MaxMindConfig>(mmConfig);
            services.AddSingleton<Core.IHtmlHelper, CoreHtmlHelper>();
            services.AddScoped<IApiAclValidator, ApiAclValidator>();

            services.Configure<FormOptions>(options =>
            {
                // Caps form posts at 150 values; reading a form with more values throws.
                options.ValueCountLimit = 150;
            });
            services.AddTransient(typeof(IActionFilter1), typeof(ActionFilter1));

            // Config Services
            this.AddDatabase(services);

            services.AddControllersWithViews();

            services.AddCors(options =>
            {
                // this defines a CORS policy called "default"
                options.AddPolicy("default", policy =>
                {
                    // The whole setting is passed as a single origin entry and is not split on
                    // commas.
                    policy.WithOrigins(Configuration.GetValue<string>("Config:AllowedOrigins"));
                    policy.AllowAnyHeader();
                    policy.AllowAnyMethod();
                    // The CORS library does not allow credentials together with any origin, so the
                    // explicit origin above is required.
                    policy.AllowCredentials();
                });
            });

            services.AddSession();

            services.AddMemoryCache();
        }


        public void ConfigureContainer(ContainerBuilder builder)
        {
            // Modules register in this order. When a service is registered in more than one
            // module, Autofac resolves the last registration by default.
            _ = builder.RegisterModule<Core.CoreModule>();
            _ = builder.RegisterModule<Data.DataModule>();
            _ = builder.RegisterModule<IdentityServerModule>();
        }

        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // Fake Https + CORS Support
            app.UseForwardedHeaders(new ForwardedHeadersOptions
            {
                ForwardedHeaders = ForwardedHeaders.XForwardedProto
                | ForwardedHeaders.XForwardedHost
                | ForwardedHeaders.XForwardedFor
            });

            // Runs before routing, so its headers apply to every request, including ones that
            // match no endpoint.
            app.UseSecurityHeaders();
            if (env.IsDevelopment())
            {
                // Shows detailed error pages only in the Development environment.
                app.UseDeveloperExceptionPage();
            }

            // Routing has to come before UseCors and the endpoint mapping so that CORS can see the
            // matched endpoint. IdentityServer and authentication then run before any endpoint
            // executes.
            app.UseRouting();

            app.UseCors("default");
            app.UseIdentityServer();
            app.UseAuthentication();
            app.UseJwtAuthentication();

            // Maps the conventional {controller=Home}/{action=Index}/{id?} route.
            _ = app.UseEndpoints(endpoints =>
                endpoints.MapDefaultControllerRoute());
        }
    }
}
