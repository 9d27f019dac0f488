/*
 * Process entry point: sets up Serilog for console and Logs/IdentityServer.log, builds the web
 * host from Startup with Autofac, migrates the databases in the Development and NLB environments,
 * then runs the host. Any exception while building, migrating or running is logged as fatal and
 * Main returns instead of rethrowing; the finally block flushes buffered log events on every path.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Authentication;
using Autofac.Extensions.DependencyInjection;
using IdentityServer.Services.Migration;
using IdentityServer4.Events;
using IdentityServer4.Services;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Serilog.Events;

namespace IdentityServer;

public class Program
{
    public static void Main(string[] args)
    {
        // Information is the floor everywhere; HttpClient and EF Core command logging are raised
        // to Warning, so per-request HTTP and SQL traces are dropped. The file template prints the
        // CorrelationId that Startup pushes for each request.
        Log.Logger = new LoggerConfiguration()
          .MinimumLevel.Information()
          .MinimumLevel.Override("Microsoft", LogEventLevel.Information)
          .MinimumLevel.Override("Microsoft.AspNetCore.Hosting", LogEventLevel.Information)
          .MinimumLevel.Override("Microsoft.AspNetCore.Mvc", LogEventLevel.Information)
          .MinimumLevel.Override("Microsoft.AspNetCore.Authorization", LogEventLevel.Information)
          .MinimumLevel.Override("Microsoft.AspNetCore.Routing", LogEventLevel.Information)
          .MinimumLevel.Override("Microsoft.AspNetCore.HttpOverrides", LogEventLevel.Information)
          .MinimumLevel.Override("Microsoft.AspNetCore.Hosting.Diagnostics", LogEventLevel.Information)
          .MinimumLevel.Override("System.Net.Http.HttpClient", LogEventLevel.Warning) // remove to debug HttpClient queries
          .MinimumLevel.Override("IdentityServer4.Validation.TokenValidator", LogEventLevel.Information)
          .MinimumLevel.Override("Microsoft.EntityFrameworkCore.Database.Command", LogEventLevel.Warning)
          .WriteTo.Console()
          .WriteTo.File("Logs/IdentityServer.log",
              outputTemplate: "[{Timestamp:dd.MM.yyyy HH:mm:ss.fff} {Level:u3}] ({CorrelationId}) {Message:lj}{NewLine}{Exception}")
          .CreateLogger();

        try
        {
            Log.Information("Configuring web host ({ApplicationName}/{CurrentDirectory})...",
              Assembly.GetExecutingAssembly().GetName().Name, Directory.GetCurrentDirectory());

            var host = CreateWebHostBuilder(args).Build();

            // Runs after Build, so the service container exists, and before Run, so the schema is
            // in place before the first request arrives.
            MigrateInDevelopment(host.Services);

            Log.Information("Starting web host ({ApplicationName})...", Assembly.GetExecutingAssembly().GetName().Name);

            host.Run();
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Host terminated unexpectedly ({ApplicationName})...", Assembly.GetExecutingAssembly().GetName().Name);
        }
        finally
        {
            Log.CloseAndFlush();
        }
    }

    /// <summary>
    /// In development the migrations run during startup, before the host serves.
    /// </summary>
    public static void MigrateInDevelopment(IServiceProvider services)
    {
        var executingEnvironment = services.GetRequiredService<IWebHostEnvironment>()?.EnvironmentName;
        // NLB counts as a development environment here only; any other name, Production or Staging
        // included, skips migrations.
        var isDevelopment = executingEnvironment == "Development" || executingEnvironment == "NLB";
        if (isDevelopment)
        {
            // get migration service and run migration
            using var scope = services.CreateScope();
            // The scope gives MigrationService and any scoped dependencies, such as DbContexts, a
            // lifetime that ends when the scope is disposed after Migrate returns.
            scope.ServiceProvider.GetRequiredService<MigrationService>().Migrate();
        }
    }

    public static IWebHostBuilder CreateWebHostBuilder(string[] args)
    {
        // Later sources win, so command-line values override user secrets and environment.
        var configuration = new ConfigurationBuilder()
                .AddEnvironmentVariables("ASPNETCORE_")
                .AddUserSecrets(typeof(Program).Assembly)
                .AddCommandLine(args)
                .Build();

        // Listens on port 9000 over plain HTTP on all interfaces. CaptureStartupErrors and the
        // detailed-errors setting show startup failures as an error page instead of the process
        // stopping silently.
        return WebHost.CreateDefaultBuilder(args)
          .UseConfiguration(configuration)
          .UseUrls("http://*:9000")
          .UseContentRoot(Directory.GetCurrentDirectory())
          .ConfigureServices(s => s.AddAutofac())
          .UseStartup<Startup>()
          .CaptureStartupErrors(true)
          .UseSetting(WebHostDefaults.DetailedErrorsKey, "true")
          .UseSerilog();
    }
}
