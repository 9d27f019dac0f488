/*
 * Lets a controller action run only for a caller whose bearer JWT passes validation against the
 * configured issuer, audience and RSA public key, and whose principal holds the role named on the
 * attribute. On each request it reads IdentityServerConfig from the request services and strips
 * the Bearer prefix from the header. It validates the token with a key built by GetKey. On any
 * failure it sets a 401 result before handing over to the base filter.
 */
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using System;
using System.IdentityModel.Tokens.Jwt;

namespace IdentityServer.Code
{
    public class AuthorizeActionFilterAttribute : ActionFilterAttribute
    {
        /// <summary>
        /// Role that the validated principal must have, checked with IsInRole.
        /// </summary>
        private readonly string role;

        public AuthorizeActionFilterAttribute(string role)
        {
            this.role = role;
        }

        public override async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
        {
            var config = context.HttpContext.RequestServices.GetService(typeof(IdentityServerConfig)) as IdentityServerConfig;
            // A missing header gives an empty string, which CanReadToken rejects, so the request
            // ends in 401.
            var token = context.HttpContext.Request.Headers["Authorization"].ToString().Replace("Bearer ", "");
            var valid = false;

            var validator = new JwtSecurityTokenHandler();

            // The parameters are rebuilt on every request, so the public key is parsed anew each
            // time.
            var par = new TokenValidationParameters
            {
                ClockSkew = TimeSpan.FromMinutes(5), // 5 minute tolerance for the expiration date
                IssuerSigningKey = new RsaSecurityKey(GetKey(config.PublicKey)),
                RequireSignedTokens = true,
                RequireExpirationTime = true,
                ValidateLifetime = true,
                ValidateAudience = true,
                ValidAudience = config.ValidAudience,
                ValidateIssuer = true,
                ValidIssuer = config.Issuer
            };

            // ValidateToken throws on a bad signature, issuer, audience or lifetime. Such a token
            // leaves valid false and gets the 401 below.
            if (validator.CanReadToken(token))
            {
                try
                {
                    // this method throws an exception if the validation is not succeeded.
                    var principal = validator.ValidateToken(token, par, out _);
                    // A token that validates but lacks the role still leaves valid false.
                    valid = principal.IsInRole(role);
                }
                catch (SecurityTokenException)
                {
                }
            }

            if (!valid)
            {
                context.Result = new UnauthorizedObjectResult($"Missing role '{role}'.");
            }

            // The base implementation runs the action only while context.Result is null, so the
            // 401 set above keeps the action from running.
            await base.OnActionExecutionAsync(context, next);
        }

        /// <summary>
        /// The config value is Base64 of UTF-8 JSON whose fields map onto RSAParameters.
        /// </summary>
        private static RSAParameters GetKey(string key)
        {
            return JsonConvert.DeserializeObject<RSAParameters>(new UTF8Encoding(false).GetString(Convert.FromBase64String(key)));
        }
    }
}
