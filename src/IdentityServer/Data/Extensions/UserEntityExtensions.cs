using Shared.Entities;

namespace Data.Extensions
{
    public static class UserEntityExtensions
    {
        /// <summary>
        /// True for the user who created the user's company.
        /// </summary>
        public static bool IsCompanyCreateUser(this UserEntity user)
        {
            return user.Company?.CreateUserId == user.Id;
        }
    }
}
