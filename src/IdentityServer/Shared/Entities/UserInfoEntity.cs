using System;
using System.Collections.Generic;

namespace Shared.Entities
{
    /// <summary>
    /// A person, known by the e-mail address that is also the Identity user name, with one HUP
    /// user per company.
    /// </summary>
    public class UserInfoEntity
    {
        public Guid Id { get; set; }
        public string Email { get; set; }
        public List<UserEntity> Users { get; set; } = new();
    }
}
