/*
 * Links a user Id to a role Id, with the Role navigation.
 */
using System;

namespace Shared.Entities
{
    public class UserRoleEntity
    {
        public Guid UserId { get; set; }
        public Guid RoleId { get; set; }
        public RoleEntity Role { get; set; }
    }
}
