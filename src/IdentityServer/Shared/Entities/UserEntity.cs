/*
 * User record with a Guid key, a UserInfoId, an optional company (a nullable CompanyId plus its
 * navigation), an active flag and a nullable last-login time. UserRoles starts as an empty list,
 * so a new object never holds null there.
 */
using System;
using System.Collections.Generic;

namespace Shared.Entities
{
    public class UserEntity
    {
        public Guid Id { get; set; }
        public Guid UserInfoId { get; set; }
        public Guid? CompanyId { get; set; }
        public CompanyEntity Company { get; set; }
        public bool IsActive { get; set; }
        public DateTime? LastLoginDate { get; set; }
        public List<UserRoleEntity> UserRoles { get; set; } = new();
    }
}
