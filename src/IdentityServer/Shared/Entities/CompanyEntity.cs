using System;

namespace Shared.Entities
{
    public class CompanyEntity
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string VelvotoDatabaseName { get; set; }

        /// <summary>
        /// The user who created the company.
        /// </summary>
        public Guid? CreateUserId { get; set; }
    }
}
