/*
 * Settings for downloading and caching a MaxMind database, with the license key filled into the
 * download URL template.
 */
namespace IdentityServer
{
    public class MaxMindConfig
    {
        public string DbDownloadUrlPlaceholder { get; set; }
        public string LicenseKey { get; set; }
        public string RelativeDatabasePath { get; set; }

        public int DbFileCacheDays { get; set; } = 7;
        
        /// <summary>
        /// Recomputed on each read; every {LicenseKey} occurrence is replaced, and a template
        /// without one comes back unchanged.
        /// </summary>
        public string DbDownloadUrl => DbDownloadUrlPlaceholder.Replace("{LicenseKey}", LicenseKey);
    }
}
