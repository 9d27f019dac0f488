/*
 * Contract for saving and deleting API scopes that belong to a client id.
 */
using IdentityServer4.Models;
using System.Collections.Generic;

namespace IdentityServer.Services.Migration.Abstractions
{
    public interface IApiScopeService
    {
        void Save(string clientId, IEnumerable<ApiScope> models);

        void Delete(string clientId, IEnumerable<string> scopes);
    }
}
