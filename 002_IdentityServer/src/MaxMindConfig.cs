/*
 * Settings for downloading and caching a MaxMind database file; Startup binds them from the
 * MaxMindConfig section as a singleton.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace IdentityServer;

[SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "MaxMind-specific name")]
public class MaxMindConfig
{
    public string DbDownloadUrlPlaceholder { get; set; }
    public string LicenseKey { get; set; }
    public string RelativeDatabasePath { get; set; }
    public int DbFileCacheDays { get; set; }

    /// <summary>
    /// Computed on every read: each "[licenseKey]" token in the placeholder is replaced by
    /// LicenseKey.
    /// </summary>
    public string DbDownloadUrl => DbDownloadUrlPlaceholder.Replace("[licenseKey]", LicenseKey);
}
