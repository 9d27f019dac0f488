/*
 * Entity Framework context holding the ASP.NET Identity user tables for User; IdentityUserContext
 * brings no role tables.
 */
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace IdentityServer
{
    public class IdentityDbContext : IdentityUserContext<User>
    {
        public IdentityDbContext(DbContextOptions<IdentityDbContext> options) : base(options)
        {
        }
    }
}
