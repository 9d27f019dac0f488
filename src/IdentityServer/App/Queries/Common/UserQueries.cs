using System.Linq;
using Shared.Entities;

namespace App.Queries.Common
{
    public static class UserQueries
    {
        /// <summary>
        /// The active users that belong to a company.
        /// </summary>
        public static IQueryable<UserEntity> ActiveOnlyWithCompany(IQueryable<UserEntity> users)
        {
            return users.Where(user => user.IsActive && user.CompanyId != null);
        }
    }
}
