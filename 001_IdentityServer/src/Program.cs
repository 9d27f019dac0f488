/*
 * Entry point that builds the web host, runs migrations at startup in development-like
 * environments, and then serves requests. CreateWebHostBuilder assembles configuration according
 * to ASPNETCORE_ENVIRONMENT. Development adds user secrets and the environment JSON file. NLB
 * reads a session secret from the first-stage configuration and uses it to name an encrypted
 * secrets file. Any other value keeps only environment variables and appsettings.json.
 */
namespace IdentityServer
{
    using System;
    using System.IO;
    using Core;
    using Data;
    using IdentityServer.Models.Password;
    using IdentityServer.Services.Migration.Abstractions;
    using Microsoft.AspNetCore;
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Hosting;
    using Shared;
    using Shared.Models.Setting;
    using Shared.Resources;

    public class Program
    {
        public static void Main(string[] args)
        {
            var webHost = CreateWebHostBuilder(args).Build();

            // in development execute the migrations during startup
            var executingEnvironment = webHost.Services.GetRequiredService<IWebHostEnvironment>()?.EnvironmentName;
            // NLB counts as development here too, so its startups also run the migration.
            var isDevelopment = executingEnvironment == "Development" || executingEnvironment == "NLB";
            if (isDevelopment)
            {
                // get migration service and run migration
                webHost.Services.GetRequiredService<IMigrationService>().Migrate();
            }

            // Blocks until the host shuts down. Migrate is synchronous and has already returned by
            // this point.
            webHost.Run();
        }

        public static IWebHostBuilder CreateWebHostBuilder(string[] args)
        {
            // Later sources override earlier ones, so in this order appsettings.json values win
            // over environment variables with the same key.
            IConfigurationRoot configuration = new ConfigurationBuilder()
                .SetBasePath(Directory.GetCurrentDirectory())
                .AddEnvironmentVariables()
                .AddJsonFile("appsettings.json", optional: false)
                .Build();

            // Assigned and used only in the NLB branch.
            IConfigurationSection idSrvConfig = null;

            string environment = Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT");
            if (environment == "Development")
            {
                configuration = new ConfigurationBuilder()
                    .SetBasePath(Directory.GetCurrentDirectory())
                    .AddEnvironmentVariables()
                    .AddUserSecrets(typeof(Program).Assembly)
                    .AddJsonFile("appsettings.json", optional: false)
                    .AddJsonFile(string.Format("appsettings.{0}.json", environment), optional: true)
                    .Build();
            }
            else if (environment == "NLB")
            {
                // The secret is read from the first-stage configuration, so it must come from
                // environment variables or appsettings.json. If it is absent, Value is null and
                // the file name becomes "secrets..json".
                idSrvConfig = configuration.GetSection("Config");
                string secret = idSrvConfig.GetSection("SessionSecret").Value;

                // Rebuilds the configuration from the same base sources, adds the optional
                // environment-specific file, and adds the encrypted secrets file last so its
                // values win.
                configuration = new ConfigurationBuilder()
                    .SetBasePath(Directory.GetCurrentDirectory())
                    .AddEnvironmentVariables()
                    .AddJsonFile("appsettings.json", optional: false)
                    .AddJsonFile(string.Format("appsettings.{0}.json", environment), optional: true)
                    .AddEncryptedJsonFile("secrets." + secret + ".json", true, true)
                    .Build();
            }

            // Scope validation is on for every host environment except Development, so outside
            // Development, resolving a scoped service from the root provider throws.
            return WebHost.CreateDefaultBuilder<Startup>(args)
                       .UseConfiguration(configuration)
                       .UseDefaultServiceProvider((context, options) =>
                           options.ValidateScopes = !string.Equals(context.HostingEnvironment.EnvironmentName, Environments.Development, StringComparison.OrdinalIgnoreCase));
        }
    }
}
