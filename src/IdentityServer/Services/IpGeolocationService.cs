/*
 * Looks up the city and country of an IP address in a local MaxMind database file, and fetches a
 * fresh copy first when that file is missing or older than the configured cache period. Each
 * lookup takes the shared lock and runs the staleness check. A refresh downloads the archive to a
 * Download folder and extracts it into a Temp folder. It then copies the first .mmdb file it finds
 * over the live file with a new creation time, and deletes both folders. The lookup then opens the
 * live file and returns names in the current culture's language where the database has them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using IdentityServer.Models.Location;
using MaxMind.GeoIP2;
using MaxMind.GeoIP2.Exceptions;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
using SharpCompress.Common;
using SharpCompress.Readers;

namespace IdentityServer.Services
{
    public class IpGeolocationService
    {
        /// <summary>
        /// The live database file is MM.mmdb under WebRootPath plus the configured relative folder,
        /// and the Download and Temp folders sit beside it.
        /// </summary>
        private readonly string dbPath;
        private readonly string gzDownloadFilePath;
        private readonly string gzDownloadPath;
        private readonly string extractionTempPath;
        private readonly ILogger logger;
        private readonly IWebHostEnvironment hostingEnvironment;
        private readonly MaxMindConfig config;
        // Every instance shares the same paths, so one refresh runs at a time.
        private static readonly object databaseFileLock = new();

        public IpGeolocationService(ILogger logger, IWebHostEnvironment hostingEnvironment, MaxMindConfig config)
        {
            this.logger = logger;
            this.hostingEnvironment = hostingEnvironment;
            this.config = config;
            dbPath = Path.Combine(hostingEnvironment.WebRootPath, config.RelativeDatabasePath, "MM.mmdb");
            gzDownloadPath = Path.Combine(hostingEnvironment.WebRootPath, config.RelativeDatabasePath, "Download");
            gzDownloadFilePath = Path.Combine(gzDownloadPath, "MM.tar.gz");
            extractionTempPath = Path.Combine(hostingEnvironment.WebRootPath, config.RelativeDatabasePath, "Temp");
        }
        protected FileInfo DatabaseFile => new FileInfo(dbPath);

        /// <summary>
        /// The file is stale when it is missing or was created more than DbFileCacheDays ago. With
        /// 7 days, a file created 10 days ago has a creation time before now minus 7 days, so it is
        /// refreshed. DatabaseFile builds a new FileInfo on each read, so each check sees the file
        /// as it is on disk at that moment.
        /// </summary>
        protected bool DatabaseFileStale => !DatabaseFile.Exists || DatabaseFile.CreationTimeUtc < DateTime.UtcNow.AddDays(-config.DbFileCacheDays);

        public IpGeolocationModel GetLocationForIpAddress(string ipAddress)
        {
            try
            {
                // Runs on every lookup, so a stale file is refreshed synchronously inside the
                // request that first notices it. Concurrent lookups wait for that refresh.
                lock (databaseFileLock)
                {
                    CheckAndGetDatabaseFile();
                }

                using var r = new DatabaseReader(DatabaseFile.FullName);
                // An address the database does not contain makes City throw
                // AddressNotFoundException, which is handled below rather than coming back as a
                // null response.
                var response = r.City(ipAddress);

                if (response is not null)
                {
                    // Two-letter language of the current culture, e.g. "de". Each name uses that
                    // entry of the localized Names map when it exists and otherwise falls back to
                    // Name.
                    var culture = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
                    return new IpGeolocationModel
                    {
                        IpAddress = ipAddress,
                        Found = true,
                        City = response.City.Names.ContainsKey(culture) ? response.City.Names[culture] : response.City.Name,
                        Country = response.Country.Names.ContainsKey(culture) ? response.Country.Names[culture] : response.Country.Name
                    };
                }
                return new IpGeolocationModel();
            }
            catch (AddressNotFoundException)
            {
                // A missing address is an expected outcome, so it returns a model without Found
                // set and logs nothing.
                return new IpGeolocationModel();
            }
            catch (Exception e)
            {
                // This also catches failures in the refresh (download, extraction, copy). The
                // lookup then returns a model without Found set, and if the live file was not
                // replaced the next lookup tries the refresh again.
                logger.LogError(e, "An unexpected error occurred while searching the MaxMind database.");
                return new IpGeolocationModel();
            }
        }

        private void CheckAndGetDatabaseFile()
        {
            if (DatabaseFileStale)
            {
                // These branches only choose the log message; both lead to the same refresh.
                if (!DatabaseFile.Exists)
                {
                    logger.LogInformation("The MaxMind database does not exist.");
                }
                else if (DatabaseFile.CreationTimeUtc < DateTime.UtcNow.AddDays(-config.DbFileCacheDays))
                {
                    logger.LogInformation($"The MaxMind database file is stale. Creation time: {DatabaseFile.CreationTimeUtc}");
                }

                logger.LogInformation("Retreiving a new MaxMind database file...");

                DownloadAndUnzipDatabaseFile();
            }
        }

        private void DownloadAndUnzipDatabaseFile()
        {
            var downloadedDatabaseFilePath = DownloadDatabaseFile();

            if (!string.IsNullOrEmpty(downloadedDatabaseFilePath))
            {
                logger.LogInformation($"Unzipping the file {downloadedDatabaseFilePath} to {extractionTempPath}.");
                // SharpCompress extracts only into a folder that exists.
                Directory.CreateDirectory(extractionTempPath);

                using (Stream stream = File.OpenRead(downloadedDatabaseFilePath))
                using (var reader = ReaderFactory.Open(stream))
                {
                    // Entries are read in archive order. Directory entries are skipped because
                    // ExtractFullPath recreates their folders from the paths of the file entries.
                    while (reader.MoveToNextEntry())
                    {
                        if (!reader.Entry.IsDirectory)
                        {
                            reader.WriteEntryToDirectory(extractionTempPath, new ExtractionOptions()
                            {
                                ExtractFullPath = true,
                                Overwrite = true
                            });
                        }
                    }
                }
            }
            else
            {
                logger.LogInformation("Something went wrong. The downloaded database file path is empty.");
            }

            // The search runs even when nothing was extracted. If no .mmdb is found it returns
            // null and the live file is left as it was.
            var downloadedDatabaseFoundAtUnzipPath = FindDatabaseFile(extractionTempPath);
            if (downloadedDatabaseFoundAtUnzipPath != null && downloadedDatabaseFoundAtUnzipPath.Exists)
            {
                logger.LogInformation("Copying the database file to " + DatabaseFile.FullName);
                // Overwrite is allowed so the stale file is replaced in place. An overwrite may keep
                // the old creation time, which staleness is judged by, so it is set anew.
                File.Copy(downloadedDatabaseFoundAtUnzipPath.FullName, DatabaseFile.FullName, true);
                File.SetCreationTimeUtc(DatabaseFile.FullName, DateTime.UtcNow);
                logger.LogInformation($"MaxMind database file creation time: {DatabaseFile.CreationTimeUtc}");
            }

            //Clean-up the temporary paths
            logger.LogInformation("Deleting the temporary path " + gzDownloadPath);
            // Both temporary folders are deleted recursively after each refresh that gets this
            // far, so the next refresh starts without leftovers from this one.
            Directory.Delete(gzDownloadPath, true);

            logger.LogInformation("Deleting the temporary path " + extractionTempPath);
            Directory.Delete(extractionTempPath, true);
        }

        private FileInfo FindDatabaseFile(string underPath)
        {
            logger.LogInformation("Searching for the MaxMind database file under " + underPath + " using the filter *.mmdb.");
            // Subfolders are searched too, because ExtractFullPath keeps the archive's inner
            // folder structure. If several .mmdb files exist, the first one enumerated is used.
            var databasePath = Directory.EnumerateFiles(underPath, "*.mmdb", SearchOption.AllDirectories).FirstOrDefault();

            if (!string.IsNullOrWhiteSpace(databasePath))
            {
                logger.LogInformation("Found the MaxMind database file at the path " + databasePath);
                return new FileInfo(databasePath);
            }
            else
            {
                logger.LogInformation("Could not locate a MaxMind database file under the path " + underPath);
                return null;
            }
        }

        private string DownloadDatabaseFile()
        {
            logger.LogInformation("Downloading the MaxMind database file from " + config.DbDownloadUrl + " to " + gzDownloadFilePath + ".");

            if (!Directory.Exists(gzDownloadPath))
            {
                Directory.CreateDirectory(gzDownloadPath);
            }

            using var client = new WebClient();
            // This is a blocking download inside the lookup, and a failure throws out to the
            // lookup's general catch.
            client.DownloadFile(new Uri(config.DbDownloadUrl), gzDownloadFilePath);

            return gzDownloadFilePath;
        }
    }
}
