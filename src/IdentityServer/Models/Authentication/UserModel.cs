/*
 * Wraps a single user name.
 */
namespace IdentityServer.Models.Authentication
{
    public class UserModel
    {
        public string UserName { get; set; }
    }
}
