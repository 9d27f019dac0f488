// Stand-in for IdentityServer4 4.x (not served here): options, the builder and the registrations.
using System;
using System.Security.Claims;
using System.Threading.Tasks;
using IdentityServer4;
using IdentityServer4.Configuration;
using IdentityServer4.Hosting;
using IdentityServer4.Services;
using IdentityServer4.Validation;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.IdentityModel.Tokens;

namespace IdentityServer4
{
    public static class IdentityServerConstants
    {
        public enum RsaSigningAlgorithm { RS256, RS384, RS512 }
    }
}

namespace IdentityServer4.Configuration
{
    public class IdentityServerOptions
    {
        public AuthenticationOptions Authentication { get; set; } = new AuthenticationOptions();
    }

    public class AuthenticationOptions
    {
        public TimeSpan CookieLifetime { get; set; } = TimeSpan.FromHours(10);
        public bool CookieSlidingExpiration { get; set; }
        public SameSiteMode CookieSameSiteMode { get; set; } = SameSiteMode.None;
        public SameSiteMode CheckSessionCookieSameSiteMode { get; set; } = SameSiteMode.None;
    }

    public interface IIdentityServerBuilder
    {
        IServiceCollection Services { get; }
    }

    internal class IdentityServerBuilder(IServiceCollection services) : IIdentityServerBuilder
    {
        public IServiceCollection Services { get; } = services;
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class IdentityServerServiceCollectionExtensions
    {
        public static IIdentityServerBuilder AddIdentityServer(this IServiceCollection services, Action<IdentityServerOptions> setupAction)
        {
            // This stub only runs setupAction on a new options object and registers that object as
            // a singleton. IdentityServer4's AddIdentityServer also registers its core services,
            // endpoints and validators, none of which exist here.
            var options = new IdentityServerOptions();
            setupAction(options);
            services.AddSingleton(options);
            return new IdentityServerBuilder(services);
        }

        public static IIdentityServerBuilder AddRequiredPlatformServices(this IIdentityServerBuilder builder)
        {
            builder.Services.AddHttpContextAccessor();
            builder.Services.TryAddTransient<IIdentityServerInteractionService, DefaultIdentityServerInteractionService>();
            builder.Services.TryAddTransient<TokenEndpoint>();
            return builder;
        }

        public static IIdentityServerBuilder AddSigningCredential(this IIdentityServerBuilder builder, SecurityKey key, IdentityServerConstants.RsaSigningAlgorithm signingAlgorithm)
        {
            // Registers only a SigningCredentials instance and accepts any key. IdentityServer4
            // also registers signing and validation key stores and throws if the key is not
            // asymmetric.
            builder.Services.AddSingleton(new SigningCredentials(key, signingAlgorithm.ToString()));
            return builder;
        }

        /// <summary>Checks the password grant's user through ASP.NET Core Identity.</summary>
        public static IIdentityServerBuilder AddAspNetIdentity<TUser>(this IIdentityServerBuilder builder) where TUser : class
        {
            // Only the password validator is registered. IdentityServer4's AddAspNetIdentity also
            // adds a profile service and a user claims factory and adjusts the Identity cookie
            // settings.
            builder.Services.AddTransient<IResourceOwnerPasswordValidator, AspNetIdentityPasswordValidator<TUser>>();
            return builder;
        }
    }

    internal class AspNetIdentityPasswordValidator<TUser>(SignInManager<TUser> signInManager) : IResourceOwnerPasswordValidator where TUser : class
    {
        public async Task<ClaimsPrincipal> ValidateAsync(string userName, string password)
        {
            var user = await signInManager.UserManager.FindByNameAsync(userName ?? string.Empty);
            if (user == null || !(await signInManager.CheckPasswordSignInAsync(user, password ?? string.Empty, true)).Succeeded)
                return null;

            var claims = new[]
            {
                new Claim("sub", await signInManager.UserManager.GetUserIdAsync(user)),
                new Claim("name", await signInManager.UserManager.GetUserNameAsync(user)),
            };
            return new ClaimsPrincipal(new ClaimsIdentity(claims, "pwd", "name", "role"));
        }
    }
}

namespace Microsoft.AspNetCore.Builder
{
    public static class IdentityServerApplicationBuilderExtensions
    {
        /// <summary>Serves the token endpoint at /connect/token.</summary>
        public static IApplicationBuilder UseIdentityServer(this IApplicationBuilder app)
        {
            // Every request except a POST to /connect/token passes to the next middleware.
            // IdentityServer4's UseIdentityServer also serves discovery, authorize, userinfo and
            // its other protocol endpoints.
            return app.Use(async (context, next) =>
            {
                if (HttpMethods.IsPost(context.Request.Method) && context.Request.Path.Equals("/connect/token", StringComparison.OrdinalIgnoreCase))
                {
                    await context.RequestServices.GetRequiredService<TokenEndpoint>().ProcessAsync(context);
                    return;
                }

                await next();
            });
        }
    }
}
