/*
 * Brings the persisted-grant, identity and configuration databases to the latest schema, then runs
 * the data steps tied to configuration migrations that were pending before this run. Each data
 * step is resolved from the Autofac scope and runs only on the run that applies its schema
 * migration, so a given database gets each step once.
 */
using Autofac;
using IdentityServer.Services.Migration.Abstractions;
using IdentityServer.Services.Migration.Common;
using IdentityServer.Services.Migration.ConfigurationDB;
using IdentityServer4.EntityFramework.DbContexts;
using Microsoft.EntityFrameworkCore;

namespace IdentityServer.Services.Migration
{
  public class MigrationService : IMigrationService
  {
    private readonly ILifetimeScope scope;

    public MigrationService(ILifetimeScope scope)
    {
      this.scope = scope;
    }

    public bool Migrate()
    {
      var persistedGrantDbContext = scope.Resolve<PersistedGrantDbContext>();
      persistedGrantDbContext.Database.Migrate();

      var identityDbContext = scope.Resolve<IdentityDbContext>();
      identityDbContext.Database.Migrate();

      var configurationDbContext = scope.Resolve<ConfigurationDbContext>();
      // The pending list is read before Migrate, because afterwards nothing is pending and no data
      // step would run.
      var pendingConfigurationMigrations = configurationDbContext.Database.GetPendingMigrations();
      configurationDbContext.Database.Migrate();

      // Pending migrations come in migration ID order, so data steps run in the same order as the
      // schema changes; for example, the inbound client is added before its scopes are changed.
      foreach (var pendingConfigurationMigration in pendingConfigurationMigrations)
      {
        if (pendingConfigurationMigration == "20201125141651_InitialCreate")
        {
          var initialCreateMigrationService = scope.Resolve<InitialCreateMigrationService>();
          initialCreateMigrationService.Migrate();
          // The configuration rows from the initial step are saved before the user steps run.
          configurationDbContext.SaveChanges();

          var addInitializerUserMigration = scope.Resolve<AddInitializerUserMigration>();
          addInitializerUserMigration.Migrate();

          var addPeldafenExternalSourceUserMigration = scope.Resolve<AddPELDAFENExternalSourceUserMigration>();
          addPeldafenExternalSourceUserMigration.Migrate();
        }
        else if (pendingConfigurationMigration == "20210927064756_AddInboundApiClient")
        {
          var addInboundApiClientMigrationService = scope.Resolve<AddInboundApiClientMigrationService>();
          addInboundApiClientMigrationService.Migrate();
          configurationDbContext.SaveChanges();
        }
        else if (pendingConfigurationMigration == "20210927084358_AddScopeAccounting")
        {
          // This migration has no data step and is passed over.
          continue;
        }
        else if (pendingConfigurationMigration == "20211018123410_AddCustomScopesForInboundApi")
        {
          var addCustomScopesForInboundApiMigrationService =
            scope.Resolve<AddCustomScopesForInboundApiMigrationService>();

          addCustomScopesForInboundApiMigrationService.Migrate();
          configurationDbContext.SaveChanges();
        }
        else if (pendingConfigurationMigration == "20220121105655_AddMobileAppClient")
        {
          var addMobileAppClientMigrationService =
            scope.Resolve<AddMobileAppClientMigrationService>();

          addMobileAppClientMigrationService.Migrate();
          configurationDbContext.SaveChanges();
        }
      }

      // Returns true regardless of what the individual steps returned.
      return true;
    }
  }
}
