using System;

namespace Shared
{
    /// <summary>
    /// One entry of the "users" claim: a HUP user of the signed-in person, with its company and roles.
    /// </summary>
    public class UserClaim
    {
        public Guid UserId { get; set; }
        public Guid CompanyId { get; set; }
        public string VelvotoDatabaseName { get; set; }
        public string[] Roles { get; set; }
        public bool IsCompanyCreateUser { get; set; }
    }
}
