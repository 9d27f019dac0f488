/*
 * Carries a user name, email and password for authentication requests.
 */
namespace IdentityServer.Models.Authentication
{
    public class AuthenticationModel
    {
        public string UserName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
    }
}
