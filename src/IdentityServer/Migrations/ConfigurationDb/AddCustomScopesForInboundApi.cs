using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using IdentityServer4.EntityFramework.DbContexts;

namespace IdentityServer.Migrations.ConfigurationDb
{
    /// <summary>
    /// No schema change: MigrationService seeds for this migration while it is pending.
    /// </summary>
    [DbContext(typeof(ConfigurationDbContext))]
    [Migration("20211018123410_AddCustomScopesForInboundApi")]
    public partial class AddCustomScopesForInboundApi : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }
    }
}
