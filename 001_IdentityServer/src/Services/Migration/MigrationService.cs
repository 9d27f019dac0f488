/*
 * Default IMigrationService, which Program.Main runs on Development and NLB startups. Its Migrate
 * does no work and returns true, so those startups leave the database unchanged and go straight on
 * to serving requests.
 */
namespace IdentityServer.Services.Migration
{
    using Core.Services;
    using Core.Services.Http.RestClient.Abstractions;
    using IdentityServer.Authorization;
    using IdentityServer.Models;
    using IdentityServer.Resources;
    using IdentityServer.Services.Email;
    using IdentityServer.Services.Migration.Abstractions;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Logging;
    using Microsoft.Extensions.Options;
    using IdentityServer.Data.Repositories.Abstractions;
    using Data.Abstractions;
    using Data.Repositories.UserRepository;
    using IdentityServer.Services.Migration.Common;

    public class MigrationService : Abstractions.IMigrationService
    {
        public bool Migrate()
        {
            return true;
        }
    }
}
