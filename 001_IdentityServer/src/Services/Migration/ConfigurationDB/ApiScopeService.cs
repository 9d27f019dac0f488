/*
 * Keeps API scopes, and their links to an API resource named after a client id, in the
 * IdentityServer configuration database in step with a given scope list. Save adds scopes that are
 * not stored yet by name and overwrites the ones that are. It then creates the resource when it is
 * missing and links each scope to an existing resource. Delete removes the named scopes along with
 * their links to that resource. Each method writes all of its changes with a single SaveChanges
 * call at the end.
 */
namespace IdentityServer.Services.Migration.ConfigurationDB
{
    using System.Collections.Generic;
    using System.Linq;
    using IdentityServer.Services.Migration.Abstractions;
    using IdentityServer4.EntityFramework.DbContexts;
    using IdentityServer4.EntityFramework.Entities;
    using IdentityServer4.EntityFramework.Mappers;
    using Microsoft.EntityFrameworkCore;

    public partial class ApiScopeService : IApiScopeService
    {
        public void Save(string clientId, IEnumerable<IdentityServer4.Models.ApiScope> models)
        {
            // Each scope counts as new when no stored ApiScope has its name. The Any checks query
            // the stored rows when AddRange enumerates, before anything is saved.
            this.dbContext.ApiScopes.AddRange(models.Where(s => !this.dbContext.ApiScopes.Any(m => m.Name == s.Name)).Select(s => s.ToEntity()));
            // A mapped entity has no key, so it takes the stored scope's.
            this.dbContext.ApiScopes.UpdateRange(models.Where(s => this.dbContext.ApiScopes.Any(m => m.Name == s.Name)).Select(s =>
            {
                var entity = s.ToEntity();
                // Single throws if the name matches no stored scope or more than one. AsNoTracking
                // keeps that stored row from being tracked next to the updated entity that carries
                // the same key.
                entity.Id = this.dbContext.ApiScopes.AsNoTracking().Single(m => m.Name == s.Name).Id;
                return entity;
            }));

            // With an empty list nothing is created. A resource that already exists is left
            // unchanged, and its links are handled by the loop below.
            if (models.Any() && !this.dbContext.ApiResources.Any(m => m.Name == clientId))
            {
                this.dbContext.ApiResources.Add(new ApiResource() { Name = clientId, Scopes = models.Select(s => new ApiResourceScope { Scope = s.Name }).ToList() });
            }

            // A resource added above is not saved yet, so this query returns null for it; its links
            // were added with it.
            var resourceId = this.dbContext.ApiResources.AsNoTracking().FirstOrDefault(r => r.Name == clientId)?.Id;

            foreach(var model in models)
            {
                // Only links that are missing get added, so calling Save again with the same list
                // adds no duplicate links.
                if (resourceId.HasValue && !this.dbContext.ApiResourceScopes.Any(s => s.Scope == model.Name && s.ApiResourceId == resourceId))
                {
                    this.dbContext.ApiResourceScopes.Add(new ApiResourceScope { ApiResourceId = resourceId.Value, Scope = model.Name });
                }
            }

            this.dbContext.SaveChanges();
        }

        public void Delete(string clientId, IEnumerable<string> scopes)
        {
            // If no resource has that name, resourceId is null and the link filter matches no
            // rows, but the scopes themselves are still removed.
            var resourceId = this.dbContext.ApiResources.AsNoTracking().FirstOrDefault(r => r.Name == clientId)?.Id;

            foreach (var scope in scopes)
            {
                // RemoveRange attaches these untracked rows and marks them as deleted. They are
                // removed at SaveChanges.
                var resourceScopes = this.dbContext.ApiResourceScopes.AsNoTracking().Where(s => s.Scope == scope && s.ApiResourceId == resourceId);
                this.dbContext.ApiResourceScopes.RemoveRange(resourceScopes);
                // Removes every stored scope with this name, whether or not it was linked to this
                // client's resource.
                this.dbContext.ApiScopes.RemoveRange(this.dbContext.ApiScopes.Where(s => s.Name == scope));
            }

            this.dbContext.SaveChanges();
        }
    }
}
