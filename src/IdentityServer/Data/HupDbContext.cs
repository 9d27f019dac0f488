using Microsoft.EntityFrameworkCore;
using Shared.Entities;

namespace Data
{
    /// <summary>
    /// The HUP database of the other program of the product, read here for the profile claims. Its
    /// tables belong to that program; this context only maps them.
    /// </summary>
    public class HupDbContext : DbContext
    {
        public HupDbContext(DbContextOptions<HupDbContext> options) : base(options)
        {
        }

        public DbSet<CompanyEntity> Companies { get; set; }
        public DbSet<UserInfoEntity> UserInfos { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<CompanyEntity>().ToTable("Companies");
            modelBuilder.Entity<UserInfoEntity>().ToTable("UserInfos").HasMany(userInfo => userInfo.Users).WithOne().HasForeignKey(user => user.UserInfoId);
            modelBuilder.Entity<UserEntity>().ToTable("Users").HasMany(user => user.UserRoles).WithOne().HasForeignKey(userRole => userRole.UserId);
            modelBuilder.Entity<RoleEntity>().ToTable("Roles");
            modelBuilder.Entity<UserRoleEntity>().ToTable("UserRoles").HasKey(userRole => new { userRole.UserId, userRole.RoleId });
        }
    }
}
