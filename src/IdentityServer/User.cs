/*
 * Identity user type with no additions, stored by IdentityDbContext.
 */
using Microsoft.AspNetCore.Identity;

namespace IdentityServer
{
    public class User : IdentityUser
    {
    }
}
