/*
 * Carries a user name with current and new passwords for changing a password.
 */
namespace IdentityServer.Models.Authentication
{
    public class ChangePasswordModel
    {
        public string UserName { get; set; }
        public string CurrentPassword { get; set; }
        public string NewPassword { get; set; }
    }
}
