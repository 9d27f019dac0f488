namespace IdentityServer.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Core.Services.Abstractions.FileSystem;
    using IdentityServer.Models.Location;
    using IdentityServer.Resources;
    using IdentityServer.Services.Abstractions.Location;
    using Microsoft.Extensions.Logging;
    using MaxMind.GeoIP2;
    using Shared.Resources;

    public partial class IpGeolocationService
    {
        protected FileInfo DatabaseFile => new (this.maxMindConfig.RelativeDatabasePath);

        /// <summary>
        /// Stale when the file is missing, or when it is older than DbFileCacheDays. For example, a
        /// file created 8 days ago with a 7-day setting is stale. With 0 days, any existing file is
        /// stale.
        /// </summary>
        protected bool DatabaseFileStale => !this.DatabaseFile.Exists || this.DatabaseFile.CreationTimeUtc.AddDays(this.maxMindConfig.DbFileCacheDays) < DateTime.UtcNow;

        /// <summary>
        /// Never throws. Every failure is logged and returned as an IpGeolocationModel carrying an
        /// error mode.
        /// </summary>
        public IpGeolocationModel GetLocationForIpAddress(string ipAddress)
        {
            try
            {
                // download the file if it doesn't exist or is not up to date any more
                if (this.DatabaseFileStale)
                {
                    this.maxMindDbDownloader.TryDownloadDb();
                }

                // unzip archive to temporary directory and copy first mmdb file found to our mmdb file location
                var tempDir = this.directoryInfoWrapper.CreateTempSubdirectory("Maxmind");
                try
                {
                    var db = tempDir.GetFileSystemInfos();
                    // An empty temporary directory is reported as DatabaseMissing rather than as
                    // an exception.
                    if (db.Length == 0)
                    {
                        return new IpGeolocationModel(IpGeolocationErrorModes.DatabaseMissing);
                    }

                    // get only .mmdb file out of db archive
                    var mmdbFile = tempDir.GetFiles("*.mmdb", SearchOption.AllDirectories);
                    if (mmdbFile.Length == 0)
                    {
                        // we didn't find any mmdb file in the zip file.
                        return new IpGeolocationModel(IpGeolocationErrorModes.DatabaseCorrupted);
                    }

                    // delete all mmdb files in our database directory
                    foreach (var file in this.DatabaseFile.Directory.GetFiles("*.mmdb"))
                    {
                        file.Delete();
                    }

                    // copy fresh onto database directory
                    mmdbFile[0].CopyTo(this.DatabaseFile.FullName);
                }
                finally
                {
                    // remove temporary directory
                    tempDir.Delete(true);
                }

                // open local mmdb file and read location for ip address
                using var reader = new DatabaseReader(this.maxMindConfig.RelativeDatabasePath);

                var city = reader.City(ipAddress);

                return new IpGeolocationModel()
                {
                    IpAddress = ipAddress,
                    Latitude = (float)city.Location.Latitude,
                    Longitude = (float)city.Location.Longitude,
                    CountryCode = city.Country.IsoCode,
                    City = city.City.GetTranslation(),
                    PostalCode = city.Postal.Code,
                    SubdivisionName = city.Subdivisions.Count > 0 ? city.Subdivisions[0].GetTranslation() : string.Empty
                };
            }
            catch (Exception ex)
            {
                this.logger.LogError(string.Format(TextResources.GetException, ex.Message, ex.StackTrace));
                return new IpGeolocationModel(IpGeolocationErrorModes.Undefined);
            }
        }
    }
}
