/*
 * Holds the current UI culture and the list of cultures that can be chosen.
 */
using System.Collections.Generic;
using System.Globalization;

namespace IdentityServer.Models
{
    public class CultureSwitcherModel
    {
        public CultureInfo CurrentUICulture { get; set; }
        public List<CultureInfo> SupportedCultures { get; set; }
    }
}
