/*
 * Flattens IdentityResult errors into one string for logging.
 */
using System.Linq;
using Microsoft.AspNetCore.Identity;

namespace IdentityServer.Code
{
    public static class IdentityResultExtensions
    {
        public static string GetErrorMessage(this IdentityResult result)
        {
            // Each error becomes "Code Description", joined by commas without spaces. For example,
            // two errors give "A x,B y". An empty error list gives an empty string.
            return string.Join(",", result.Errors.Select(t => $"{t.Code} {t.Description}"));
        }
    }
}
