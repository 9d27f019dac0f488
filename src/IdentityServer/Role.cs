/*
 * Identity role type that adds nothing to IdentityRole.
 */
using Microsoft.AspNetCore.Identity;

namespace IdentityServer
{
    public class Role : IdentityRole
    {
    }
}
