using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

namespace IdentityServer.Code
{
    public static class HttpRequestExtensions
    {
        /// <summary>
        /// The value of a parameter from the query string, else from a posted form; null if neither
        /// has it.
        /// </summary>
        public static string GetRequestParameter(this HttpRequest request, string name)
        {
            if (request.Query.TryGetValue(name, out var value))
            {
                return value.ToString();
            }

            return request.HasFormContentType && request.Form.TryGetValue(name, out value) ? value.ToString() : null;
        }

        /// <summary>
        /// Replaces the value of a parameter in the query string and in a posted form, wherever it
        /// is present.
        /// </summary>
        public static void SetParameter(this HttpRequest request, string name, string value)
        {
            if (request.Query.ContainsKey(name))
            {
                var query = request.Query.ToDictionary(p => p.Key, p => p.Value);
                query[name] = new StringValues(value);
                request.Query = new QueryCollection(query);
            }

            if (request.HasFormContentType && request.Form.ContainsKey(name))
            {
                var form = request.Form.ToDictionary(p => p.Key, p => p.Value);
                form[name] = new StringValues(value);
                request.Form = new FormCollection(form, request.Form.Files);
            }
        }
    }
}
