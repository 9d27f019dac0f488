/*
 * Read-only lookup of translated strings keyed by resource key and culture name; when no
 * translation exists, the key itself is returned.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

namespace IdentityServer
{
    public class TranslationDictionary : ReadOnlyDictionary<(string key, string languageCode), string>
    {
        public TranslationDictionary(Dictionary<(string, string), string> translations) : base(translations)
        {
            
        }

        public string Get(string key, string languageCode)
        {
            if (ContainsKey((key, languageCode)))
            {
                return this[(key, languageCode)];
            }

            return key;
        }

        public string Get(string key)
        {
            // Uses the thread's culture name, so only the exact cultures loaded, such as de-CH,
            // match; any other culture, even de, gets the key back.
            var languageCode = Thread.CurrentThread.CurrentCulture.Name;
            return Get(key, languageCode);
        }
    }
}
