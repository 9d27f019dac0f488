/*
 * Role record made of a Guid key and a name.
 */
using System;

namespace Shared.Entities
{
    public class RoleEntity
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}
