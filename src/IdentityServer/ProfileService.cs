/*
 * Builds the claims issued for a signed-in user and decides whether that user stays active.
 * GetProfileDataAsync starts from the standard Identity claims. For the initializer account it
 * adds only a database claim for the requested company; for everyone else it loads the user's HUP
 * records and adds database, user-info, default-user and per-company user claims. Optional
 * CompanyId and UserId values in the raw request narrow which company or user is picked.
 * IsActiveAsync deactivates users whose email domain is not allowed for outgoing mail, but only
 * when that filter is switched on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Data;
using IdentityServer4.Extensions;
using IdentityServer4.Models;
using IdentityServer4.Services;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Data.Extensions;
using Shared;
using Shared.Entities;
using Core.Services.Mail;
using System.Collections;

namespace IdentityServer
{
    public class ProfileService : IProfileService
    {
        private readonly IUserClaimsPrincipalFactory<User> claimsFactory;
        private readonly UserManager<User> userManager;
        private readonly IdentityServerConfig config;
        private readonly SmtpConfig smtpConfig;
        private readonly HupDbContext hupDbContext;
        private readonly AesService aesService;
        /// <summary>
        /// Claim payloads are serialized with camel-cased property names for the clients that read
        /// them.
        /// </summary>
        private readonly JsonSerializerSettings serializerSettings;

        public ProfileService(
          UserManager<User> userManager,
          IUserClaimsPrincipalFactory<User> claimsFactory,
          IdentityServerConfig config,
          SmtpConfig smtpConfig,
          HupDbContext hupDbContext,
          AesService aesService)
        {
            this.userManager = userManager;
            this.claimsFactory = claimsFactory;
            this.config = config;
            this.smtpConfig = smtpConfig;
            this.hupDbContext = hupDbContext;
            this.aesService = aesService;

            serializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };
        }

        public async Task GetProfileDataAsync(ProfileDataRequestContext context)
        {
            // Each is null unless the raw request carries a parseable Guid under that exact key.
            var companyId = GetCompanyId(context);
            var userId = GetUserId(context);

            var identityUser = await userManager.FindByIdAsync(context.Subject.GetSubjectId());
            // The factory claims are kept in every branch below; the other claims are only added
            // to them.
            var claims = (await this.claimsFactory.CreateAsync(identityUser)).Claims.ToList();

            // Check if we are in the initialization
            if (identityUser.UserName == config.InitializerUser.UserName)
            {
                // Add only the database claim
                if (companyId.HasValue)
                {
                    // SingleOrDefault throws if several companies share the id; finding none ends
                    // in the exception below rather than a token without a database.
                    var company = await this.hupDbContext.Companies.SingleOrDefaultAsync(company => company.Id == companyId);

                    if (company == null)
                    {
                        throw new InvalidOperationException($"Couldn't find company with id '{companyId}' in HUP database.");
                    }

                    // Without a CompanyId the initializer gets the factory claims only.
                    AddVelvotoDatabaseClaims(claims, new[] { company });
                }
            }
            else
            {
                // Get userinfo from database
                var userInfo = await hupDbContext.UserInfos
                                .Include(userInfo => userInfo.Users).ThenInclude(user => user.UserRoles).ThenInclude(userRole => userRole.Role)
                                .Include(userInfo => userInfo.Users).ThenInclude(user => user.Company)
                                .Where(userInfo => userInfo.Email == identityUser.UserName).AsNoTracking().AsSplitQuery().SingleOrDefaultAsync();
                
                // No userinfo in database  
                if (userInfo == null)
                {
                    // A login without a HUP user info record still gets its Identity claims, but
                    // no company claims.
                    context.IssuedClaims = claims;
                    return;
                }

                // Users without a loaded Company are dropped here, so every company-based step
                // below sees only users that have one.
                var userEntities = userInfo.Users.Where(user => user.Company != null).ToList();
                var companyEntities = userEntities.Select(userEntity => userEntity.Company).ToList();

                // JS-Client needs database claim
                AddVelvotoDatabaseClaims(claims, companyEntities);
                
                claims.Add(new Claim("userinfoid", userInfo.Id.ToString()));

                // Apply default user 
                var defaultUserEntityQuery = App.Queries.Common.UserQueries.ActiveOnlyWithCompany(userEntities.AsQueryable());
                // An explicit UserId pins the default user, and finds none if
                // ActiveOnlyWithCompany filtered that user out; without it, the user who logged in
                // most recently comes first.
                if (userId.HasValue) defaultUserEntityQuery = defaultUserEntityQuery.Where(x => x.Id == userId);
                else defaultUserEntityQuery = defaultUserEntityQuery.OrderByDescending(user => user.LastLoginDate);
                var defaultUserEntity = defaultUserEntityQuery.FirstOrDefault();

                // CompanyCustomer login -> no changes
                if(defaultUserEntity == null)
                {
                    // Falls back to the first user of the record, even one with no company or one
                    // filtered out above, so a default user id can still be issued.
                    defaultUserEntity = userInfo.Users.FirstOrDefault();
                }

                // No users at all: no default user.
                if (defaultUserEntity != null)
                {
                    claims.Add(new Claim("defaultuserid", defaultUserEntity.Id.ToString()));
                }

                // Mobile App. Only One User per Company; none when the default user has no company.
                if (context.Client.ClientId == config.ClientId || context.Client.ClientId == config.MobileAppClientConfig.ClientId)
                {
                    // Only the users list shrinks to the default user here; the dbs claim added
                    // earlier still lists every company.
                    userEntities = new[] { defaultUserEntity }.Where(userEntity => userEntity?.Company != null).ToList();
                }

                // Construct UserClaim model
                var userClaims = userEntities.Select(userEntity => new UserClaim
                {
                    UserId = userEntity.Id,
                    CompanyId = userEntity.CompanyId.Value, // We need to access CompanyId, because Company (navigation property) might not be there for every user
                    VelvotoDatabaseName = userEntity.Company.VelvotoDatabaseName,
                    Roles = GetRoles(userEntity),
                    IsCompanyCreateUser = userEntity.IsCompanyCreateUser()
                }).ToArray();

                // For example, a single user with one Admin role becomes a one-element JSON array
                // whose roles field is ["Admin"], stored as one string claim.
                claims.Add(new Claim("users", JsonConvert.SerializeObject(userClaims, serializerSettings)));
            }

            context.IssuedClaims = claims;
        }

        /// <summary>
        /// Needs UserRoles and their Role loaded, which the query above includes; company creators
        /// also get the extra CompanyCreator role name.
        /// </summary>
        private static string[] GetRoles(UserEntity userEntity)
        {
            var roles = userEntity
                            .UserRoles
                            .Select(ur => ur.Role.Name)
                            .ToList();

            if(userEntity.IsCompanyCreateUser())
            {
                roles.Add("CompanyCreator");
            }

            return roles.ToArray();
        }

        /// <summary>
        /// Adds one entry per company that has a database name, holding that name and the
        /// AES-encrypted connection string built from the configured template; no claim is added
        /// when no company qualifies.
        /// </summary>
        private void AddVelvotoDatabaseClaims(List<Claim> claims, IEnumerable<CompanyEntity> companyEntities)
        {
            // The query is deferred: Any evaluates it once and serialization evaluates it again,
            // encrypting each string anew; companies are not deduplicated, so two users in one
            // company give two entries.
            var dbs = companyEntities
                        .Where(company => !string.IsNullOrEmpty(company.VelvotoDatabaseName))
                        .Select(company => new VelvotoDatabaseClaim
                        {
                            Id = company.VelvotoDatabaseName,
                            Key = aesService.Encrypt(config.VelvotoConnectionString.Replace("{DatabaseName}", company.VelvotoDatabaseName))
                        });

            if (!dbs.Any()) return;
            claims.Add(new Claim("dbs", JsonConvert.SerializeObject(dbs, serializerSettings)));
        }

        /// <summary>
        /// A missing request, a missing key or a value that is not a Guid all give null.
        /// </summary>
        private static Guid? GetCompanyId(ProfileDataRequestContext context)
        {
            if (Guid.TryParse(context.ValidatedRequest?.Raw?["CompanyId"], out var companyId))
            {
                return companyId;
            }

            return null;
        }
        /// <summary>
        /// Parses the UserId parameter the same way GetCompanyId parses CompanyId.
        /// </summary>
        private static Guid? GetUserId(ProfileDataRequestContext context)
        {
            if (Guid.TryParse(context.ValidatedRequest?.Raw?["UserId"], out var userId))
            {
                return userId;
            }

            return null;
        }

        /// <summary>
        /// IsActive is left as it came unless the identity name contains @.
        /// </summary>
        public async Task IsActiveAsync(IsActiveContext context)
        {
            var identity = context.Subject.Identity as ClaimsIdentity;

            if (string.IsNullOrEmpty(identity.Name) || !identity.Name.Contains("@"))
            {
                return;
            }

            if (config.DeactivateUserForOutgoingDomainFilter)
            {
                // The full name is passed, so the domain check works on the whole email address.
                if (!smtpConfig.IsAllowedOutgoingDomain(identity.Name))
                {
                    context.IsActive = false;
                }
            }

            // Keeps the method async; nothing above waits on anything.
            await Task.CompletedTask;
        }
    }
}
