/*
 * Builds the claims IdentityServer issues for a user. GetProfileDataAsync takes an optional
 * company id from the client, and a CompanyId claim on the signed-in subject overrides it. It adds
 * the user's factory-built claims, plus GroupSid when the subject holds a role named after that
 * company. It then loads the company and the user's profile through _aesService and adds both as
 * JSON claims.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using IdentityServer4.EntityFramework.DbContexts;
using IdentityServer4.Models;
using IdentityServer4.Services;
using Microsoft.EntityFrameworkCore;
using Velvoto.Sky.Core.Security;
using Shared;
using Shared.Entities;

namespace IdentityServer
{
    public partial class ProfileService : IProfileService
    {
        public async Task GetProfileDataAsync(ProfileDataRequestContext context)
        {
            var claims = new List<Claim>();
            // Guid.Parse throws FormatException when the property is not a valid Guid, failing the
            // whole request.
            var companyId = context.Client.Properties.ContainsKey("CompanyId")
                ? Guid.Parse(context.Client.Properties["CompanyId"])
                : (Guid?) null;

            User identityUser = null;

            if (context.Subject!=null)
            {
                //the caller is an authorized user
                identityUser = await _userManager.GetUserAsync(context.Subject);
                // A subject that no longer resolves to a user aborts the request rather than
                // issuing partial claims.
                if (identityUser == null)
                    throw new ArgumentException("");

                claims.AddRange((await _claimsFactory.CreateAsync(identityUser)).Claims);

                //if callers has assigned company use this company instead of the original
                var companyIdClaim = context.Subject.FindFirst("CompanyId")?.Value;
                if (companyIdClaim != null)
                    companyId = Guid.Parse(companyIdClaim);

                // The role name must be the Guid's default hyphenated string, because that is what
                // ToString produces for this check.
                if (companyId != null)
                {
                    //check if any role for selected company
                    if (context.Subject.IsInRole(companyId.ToString()))
                        claims.Add(new Claim(ClaimTypes.GroupSid, companyId.ToString()));
                }
            }

            if (companyId != null)
            {
                //load company from velvoto

                var company = await _aesService.GetCompanyAsync(companyId.Value);

                    claims.Add(new Claim(
                        "Company",
                        company.GetModel<CompanyResource>().ToJson(),
                        ClaimValueTypes.String,
                        _identityConfig.Issuer));

                claims.Add(new Claim(
                    "UserProfile",
                    (await _aesService.GetUserProfileAsync(company, Guid.Parse(identityUser.Id)))?.GetModel<UserProfileResource>().ToJson(),
                    ClaimValueTypes.String,
                    _identityConfig.Issuer));
            }

            // Assigning replaces any claims already on the context rather than appending to them.
            context.IssuedClaims = claims;
        }

        /// <summary>
        /// Sets nothing on the context, so IsActive keeps the value the context was created with.
        /// </summary>
        public async Task IsActiveAsync(IsActiveContext context)
        {
        }
    }
}
