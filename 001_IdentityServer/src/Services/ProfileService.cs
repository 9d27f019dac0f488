using System.Threading.Tasks;
using Core.Services.Abstractions.ExternalUserServices;
using Core.Services.Exceptions;
using Core.Services.UserService.Abstractions;
using IdentityModel;
using IdentityServer.Models.Account.Externaltoidentity;
using IdentityServer4.Extensions;
using IdentityServer4.Models;
using IdentityServer4.Services;
using Core.Services.Abstractions.Profile;
using Shared.Models.Profile;
using System.Xml.Serialization;
using Shared.Resources;
using IdentityServer.Resources;
using IdentityServer.Enums;
using System.Security.Claims;
using IdentityServer.ActionFilters;
using IdentityServer.Models.Oidc;
using IdentityServer.Models.User;

namespace IdentityServer.Services
{
    /// <summary>
    /// IdentityServer profile hook. Both methods leave the context unchanged.
    /// </summary>
    public class ProfileService : IProfileService
    {
        /// <summary>
        /// This methods gets called everytime when the OIDC client calls the userinfo endpoint of this services.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public async Task GetProfileDataAsync(ProfileDataRequestContext context)
        {
        }

        /// <summary>
        /// Can be used to check whether this user is still active or deleted
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public async Task IsActiveAsync(IsActiveContext context)
        {
        }
    }
}
