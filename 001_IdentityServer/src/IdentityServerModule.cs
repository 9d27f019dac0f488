/*
 * Autofac module that maps the server's service implementations to their interfaces. Load
 * registers the open generic MaxMind helpers, filters, middleware, the user, mail, token and email
 * services, and Raygun error reporting. Migration steps are registered twice over:
 * MigrationService as the one unkeyed IMigrationService, and each other step keyed by its own
 * class name, so a caller can pick one step by key. Startup.ConfigureContainer adds this module
 * after the Core and Data modules. Some services, such as IApiAclValidator and IActionFilter1, are
 * also registered in Startup.ConfigureServices.
 */
using IdentityServer.Models.Account;
using Autofac;
using Autofac.Core;
using Autofac.Core.Registration;
using Core.Services;
using Core.Services.Abstractions.ExternalUserServices;
using Core.Services.Abstractions.Profile;
using IdentityServer.Authorization;
using IdentityServer.Models;
using IdentityServer.Models.Account.Externaltoidentity;
using IdentityServer.Models.Email;
using IdentityServer.Models.Location;
using IdentityServer.Processors;
using IdentityServer.Services;
using IdentityServer.Services.Abstractions;
using IdentityServer.Services.Email;
using IdentityServer.Services.Email.Abstractions;
using IdentityServer.Services.Migration;
using IdentityServer.Services.Migration.Abstractions;
using IdentityServer.Validators.Profile;
using Core.Services.Http.Abstractions;
using Core.Services.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Mindscape.Raygun4Net.AspNetCore;
using IdentityServer.Services.Abstractions.Location;
using IdentityServer.ActionFilters.Abstractions;
using IdentityServer.ActionFilters;
using IdentityServer.ActionFilters.Middleware;
using Lorririx.CAF.Utilities.RestService;
using IdentityServer.Models.Client;

namespace IdentityServer
{
    public class IdentityServerModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Created with default values and not bound to any configuration section here.
            var raygunSettings = new RaygunSettings();

            // Open generic registration: each closed IMaxMindDatabaseId<X> resolves to
            // MaxMindDatabaseId<X> with the same type argument. The downloader and file cache on
            // the next two registrations follow the same pattern.
            builder.RegisterGeneric(typeof(MaxMindDatabaseId<>)).As(typeof(IMaxMindDatabaseId<>));

            builder.RegisterGeneric(typeof(MaxMindDbDownloader<>)).As(typeof(IMaxMindDbDownloader<>));

            builder.RegisterGeneric(typeof(MaxMindDbFileCache<>)).As(typeof(IMaxMindDbFileCache<>));

            builder.RegisterType<ApiWhitelistService>().As<IApiWhitelistService>();

            builder.RegisterType<DomainMatcherService>().As<IDomainMatcherService>();

            // Startup.ConfigureServices also adds this pair as transient.
            builder.RegisterType<ActionFilter1>().As<IActionFilter1>();

            builder.RegisterType<ExceptionFilter1>().As<IExceptionFilter1>();

            builder.RegisterType<ApiIpFilter>().As<IApiIpFilter>();

            builder.RegisterType<RaygunMiddleware>().As<IRaygunMiddleware>();

            builder.RegisterType<GtmHeadMiddleware>().As<IGtmHeadMiddleware>();

            builder.RegisterType<GtmBodyMiddleware>().As<IGtmBodyMiddleware>();

            builder.RegisterType<Core.Services.UserService.MfaTokenGeneratorService>().As<Core.Services.UserService.Abstractions.IMfaTokenGeneratorService>();

            // Exposes the bound MaxMindConfig as a plain class, so consumers need no IOptions
            // wrapper. The delegate runs on every resolution and reads the options value each
            // time.
            _ = builder.Register(ctx => ctx.Resolve<IOptions<MaxMindConfig>>().Value);

            builder.RegisterType<DomainService>().As<IDomainService>();

            builder.RegisterType<MfaDeviceService>().As<IMfaDeviceService>();

            builder.RegisterType<TokenRefreshService>().As<ITokenRefreshService>();

            builder.RegisterType<Core.Services.UserService.RestService.UserService>().As<Core.Services.UserService.Abstractions.IUserService>();

            builder.RegisterType<Core.Services.MailUserService.RestService.MailUserService>().As<Core.Services.MailUserService.Abstractions.IMailUserService>();

            // Registered only under its own class, so consumers must depend on
            // IpGeolocationService directly.
            builder.RegisterType<IpGeolocationService>().AsSelf();

            builder.RegisterType<ProfileService>().As<IdentityServer4.Services.IProfileService>();

            // Registered under both its class and ITokenService. With no lifetime given, each
            // resolution still creates a new instance.
            builder.RegisterType<TokenService>().AsSelf().As<Services.Abstractions.ITokenService>();

            builder.RegisterType<SendVerificationMailService>().As<ISendVerificationMailService>();

            builder.RegisterType<SendPasswordResetMailService>().As<ISendPasswordResetMailService>();

            builder.RegisterType<SendDeviceLoginTokenService>().As<ISendDeviceLoginTokenService>();

            builder.RegisterType<SendTemplatedEmailService>().AsSelf();

            // Makes the default-valued settings object the RaygunSettings instance in this
            // container.
            builder.RegisterInstance(raygunSettings);
            builder.RegisterRaygunCore();

            // Ajout du service de gestion de parcours utilisateur
            builder.RegisterType<Core.Services.UserFlow.UserFlowService>().As<Core.Services.UserFlow.Abstractions.IUserFlowService>();

            // AesService has no interface, so it is injected as its class.
            builder.RegisterType<AesService>().AsSelf();

            // Unkeyed registration, which Program.Main resolves when it migrates on development
            // startups. The keyed steps below can be reached only by their keys.
            builder.RegisterType<MigrationService>().As<IMigrationService>();

            builder.RegisterType<ApiAclValidator>().As<IApiAclValidator>();

            builder.RegisterType<HttpClientService>().As<IHttpClientService>();

            // Keyed by the class's own name, so resolving IMigrationService with the key
            // "InitialCreateMigrationService" gives this class. The keyed registrations that
            // follow use the same naming rule.
            builder.RegisterType<Services.Migration.ConfigurationDB.InitialCreateMigrationService>()
                .Keyed<IMigrationService>(nameof(Services.Migration.ConfigurationDB.InitialCreateMigrationService));

            builder.RegisterType<Services.Migration.ConfigurationDB.AddCustomScopesForInboundApiMigrationService>()
                .Keyed<IMigrationService>(nameof(Services.Migration.ConfigurationDB.AddCustomScopesForInboundApiMigrationService));

            builder.RegisterType<Services.Migration.ConfigurationDB.AddInboundApiClientMigrationService>()
                .Keyed<IMigrationService>(nameof(Services.Migration.ConfigurationDB.AddInboundApiClientMigrationService));

            builder.RegisterType<Services.Migration.ConfigurationDB.AddMobileAppClientMigrationService>()
                .Keyed<IMigrationService>(nameof(Services.Migration.ConfigurationDB.AddMobileAppClientMigrationService));

            builder.RegisterType<Services.Migration.Common.AddPELDAFENExternalSourceUserMigration>()
                .Keyed<IMigrationService>(nameof(Services.Migration.Common.AddPELDAFENExternalSourceUserMigration));

            builder.RegisterType<Services.Migration.Common.AddInitializerUserMigration>()
                .Keyed<IMigrationService>(nameof(Services.Migration.Common.AddInitializerUserMigration));

            builder.RegisterType<ClientService>().As<Services.Abstractions.IClientService>();

            builder.RegisterType<Services.Migration.ConfigurationDB.ApiScopeService>().As<Services.Migration.Abstractions.IApiScopeService>();
        }
    }
}
