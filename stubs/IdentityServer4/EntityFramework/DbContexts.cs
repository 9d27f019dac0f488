// Stand-in for IdentityServer4.EntityFramework 4.x (not served here): the two store contexts.
using IdentityServer4.EntityFramework.Entities;
using Microsoft.EntityFrameworkCore;

namespace IdentityServer4.EntityFramework.DbContexts
{
    public class ConfigurationDbContext : DbContext
    {
        public ConfigurationDbContext(DbContextOptions<ConfigurationDbContext> options) : base(options)
        {
        }

        public DbSet<Client> Clients { get; set; }
        public DbSet<IdentityResource> IdentityResources { get; set; }
        public DbSet<ApiResource> ApiResources { get; set; }
        public DbSet<ApiScope> ApiScopes { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Client>().HasIndex(c => c.ClientId).IsUnique();
            modelBuilder.Entity<IdentityResource>().HasIndex(r => r.Name).IsUnique();
            modelBuilder.Entity<ApiResource>().HasIndex(r => r.Name).IsUnique();
            modelBuilder.Entity<ApiScope>().HasIndex(s => s.Name).IsUnique();
        }
    }

    /// <summary>
    /// The operational store. The program only migrates it (no refresh tokens, codes or consents
    /// are kept by this stand-in), so it holds no table of its own.
    /// </summary>
    public class PersistedGrantDbContext : DbContext
    {
        public PersistedGrantDbContext(DbContextOptions<PersistedGrantDbContext> options) : base(options)
        {
        }
    }
}
