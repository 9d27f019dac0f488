/*
 * Autofac module that registers the server's settings objects and services. Raygun, MaxMind and
 * SMTP settings are bound from configuration sections named after their classes and shared as
 * singletons. Lifetimes differ by service: mail, API scope, client and migration services live
 * once per lifetime scope, AES is a singleton, and the REST, email template and geolocation
 * services get a new instance on each resolve. The translation dictionary is built from the
 * General resources for four Swiss cultures.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using IdentityServer.Code.WebServices;
using IdentityServer.Services.Email;
using IdentityServer.Services.Migration.Abstractions;
using IdentityServer.Services.Migration.ConfigurationDB;
using Autofac;
using IdentityServer.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Mindscape.Raygun4Net.AspNetCore;
using Core.Services.Mail;

namespace IdentityServer
{
    public class IdentityServerModule : Autofac.Module
    {
        private readonly IConfiguration configuration;

        public IdentityServerModule(IConfiguration configuration)
        {
            this.configuration = configuration;
        }

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // Bound once while the module loads, so the registration always hands out this same
            // object; a missing section gives null.
            var raygunSettings = configuration.GetSection(nameof(RaygunSettings)).Get<RaygunSettings>();
            builder.Register(x => raygunSettings).AsSelf().SingleInstance();

            // Unlike Raygun, this section is bound on the first resolve and then cached by
            // SingleInstance.
            builder
                .Register(x => configuration.GetSection(nameof(MaxMindConfig)).Get<MaxMindConfig>())
                .AsSelf()
                .SingleInstance();

            builder
                .Register(x => configuration.GetSection(nameof(SmtpConfig)).Get<SmtpConfig>())
                .AsSelf()
                .SingleInstance();
            
            // Every component asking for the non-generic ILogger shares one logger with the
            // category Default.
            builder.Register(x => x.Resolve<ILoggerFactory>().CreateLogger("Default"))
                .As<ILogger>()
                .AsImplementedInterfaces()
                .SingleInstance();

            // One instance per lifetime scope, shared by everything resolved in that scope.
            builder
                .RegisterType<MailService>()
                .AsImplementedInterfaces()
                .InstancePerLifetimeScope();

            // No lifetime is given, so each resolve creates a new instance; the next two
            // registrations work the same way.
            builder
                .RegisterType<ApiRestService>()
                .AsSelf();

            builder
                .RegisterType<SendTemplatedEmailService>()
                .AsSelf();

            builder
                .RegisterType<IpGeolocationService>()
                .AsSelf();

            builder
                .RegisterType<AesService>()
                .AsSelf()
                .SingleInstance();

            // No lifetime is set either, so each resolve reloads all four resource sets and builds
            // a fresh dictionary.
            builder
                .Register(x =>
                {
                    var resourceManager = new ResourceManager("IdentityServer.Resources.General", typeof(General).Assembly);
                    var languages = new[] { "de-CH", "en-CH", "fr-CH", "it-CH" };

                    var translations = new System.Collections.Generic.Dictionary<(string key, string languageCode), string>();
                    foreach (var language in languages)
                    {
                        // With tryParents true, a culture without its own resource file falls back
                        // to its parent or the neutral resources.
                        var resourceSet = resourceManager.GetResourceSet(CultureInfo.GetCultureInfo(language), true, true);
                        var resourcesEnumerator = resourceSet.GetEnumerator();

                        while (resourcesEnumerator.MoveNext())
                        {
                            // Keys within one resource set are unique and each pass of the loop
                            // uses a different language, so Add meets no duplicate tuple.
                            translations.Add((resourcesEnumerator.Key.ToString(), language), resourcesEnumerator.Value.ToString());
                        }
                    }

                    return new TranslationDictionary(translations);
                })
                .AsSelf();

            // Registers every concrete type in this assembly that implements IMigrationService,
            // resolved by its own type rather than by the interface.
            builder.RegisterAssemblyTypes(ThisAssembly)
                .Where(t => typeof(IMigrationService).IsAssignableFrom(t))
                .AsSelf()
                .InstancePerLifetimeScope();

            builder.RegisterType<ApiScopeService>()
                .AsImplementedInterfaces()
                .InstancePerLifetimeScope();

            builder.RegisterType<ClientService>()
                .AsImplementedInterfaces()
                .InstancePerLifetimeScope();
        }
    }
}
