/*
 * Tests IpGeolocationService end to end against a local Python server from stubs/maxmind that
 * serves the database download. The constructor starts that server, reads the port it prints as
 * its first output line, and points the service settings at that port and at a fresh temp folder.
 * xUnit creates a new instance for each test, so every test gets its own server, folder and
 * factory. Service() builds the service on a host whose container supplies the Recorder logger.
 * The tests judge downloads and failures by what Recorder captured. Dispose stops the server and
 * the host, then deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using IdentityServer.Services;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Xunit;

namespace IdentityServer.Tests;

/// <summary>
/// IpGeolocationService against the MaxMind stand-in (stubs/maxmind), started on a free port, with
/// the database in a temp folder instead of the web root.
/// </summary>
public class IpGeolocationTests : IDisposable
{
    /// <summary>
    /// The same value goes to the server on its command line and into the service settings.
    /// </summary>
    private const string LicenseKey = "test-licence-key";
    /// <summary>
    /// A new folder per test instance, so tests never share a database file.
    /// </summary>
    private readonly string folder = Directory.CreateTempSubdirectory("maxmind").FullName;
    private readonly Recorder log = new();
    private readonly IdentityServerFactory factory = new();
    private readonly Process server;

    public IpGeolocationTests()
    {
        // The first line the script writes to standard output is read below as its port.
        server = Process.Start(new ProcessStartInfo("python3", [IdentityServerFactory.RepositoryFile("stubs/maxmind/server.py"), "0", LicenseKey])
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        });
        // Standard error is redirected, so it is drained asynchronously; a full pipe buffer could
        // otherwise block the server.
        server.BeginErrorReadLine();
        // Blocks up to 30 seconds for the port line; on timeout, .Result throws and the
        // constructor fails instead of hanging.
        var port = server.StandardOutput.ReadLineAsync().WaitAsync(TimeSpan.FromSeconds(30)).Result;
        factory.Settings["MaxMindConfig:RelativeDatabasePath"] = folder;
        factory.Settings["MaxMindConfig:LicenseKey"] = LicenseKey;
        // The doubled braces leave the literal {LicenseKey} in the setting, while the port is
        // filled in now.
        factory.Settings["MaxMindConfig:DbDownloadUrlPlaceholder"] =
            $"http://127.0.0.1:{port}/geoip/databases/GeoLite2-City/download?license_key={{LicenseKey}}&suffix=tar.gz";
    }

    /// <summary>
    /// Where the tests expect the service to keep the database inside the temp folder.
    /// </summary>
    private string DatabaseFile => Path.Combine(folder, "MM.mmdb");

    /// <summary>
    /// Download attempts, counted as logged messages that start with "Downloading".
    /// </summary>
    private int Downloads => log.Entries.Count(e => e.Message.StartsWith("Downloading"));

    /// <summary>
    /// Each call builds a new host through WithWebHostBuilder, registers the Recorder as the
    /// ILogger in the Autofac container, and resolves the service there.
    /// </summary>
    private IpGeolocationService Service() => factory
        .WithWebHostBuilder(b => b.ConfigureTestContainer<ContainerBuilder>(c => c.RegisterInstance<ILogger>(log)))
        .Services.GetRequiredService<IpGeolocationService>();

    [Fact]
    public void DownloadsTheDatabaseAndGivesCityAndCountryInTheCurrentCulture()
    {
        var culture = CultureInfo.CurrentCulture;
        // With de-DE set, the names must come from the German entries; the finally block restores
        // the culture for later code on this thread.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var service = Service();

            var munich = service.GetLocationForIpAddress("192.0.2.7");
            var springfield = service.GetLocationForIpAddress("198.51.100.20");

            Assert.Equal(("192.0.2.7", true, "München", "Deutschland"), (munich.IpAddress, munich.Found, munich.City, munich.Country));
            // No German city name in the database: the English one.
            Assert.Equal(("Springfield", "Vereinigte Staaten"), (springfield.City, springfield.Country));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        // Download and Temp are gone; only the database is left.
        Assert.Equal(["MM.mmdb"], Directory.GetFileSystemEntries(folder).Select(Path.GetFileName));
        // A successful download and lookup must log no error at all.
        Assert.DoesNotContain(log.Entries, e => e.Level == LogLevel.Error);
    }

    [Fact]
    public void DownloadsAgainOnlyOnceTheFileIsOlderThanTheCacheDays()
    {
        var service = Service();
        service.GetLocationForIpAddress("192.0.2.7");
        service.GetLocationForIpAddress("192.0.2.7");
        // The second lookup reuses the file the first one fetched.
        Assert.Equal(1, Downloads);

        // Backdating the creation time by 8 days makes the file stale, so the next lookup
        // downloads again; the lookup after that reuses the new file.
        File.SetCreationTimeUtc(DatabaseFile, DateTime.UtcNow.AddDays(-8));
        Assert.True(service.GetLocationForIpAddress("192.0.2.7").Found);
        Assert.Equal(2, Downloads);

        service.GetLocationForIpAddress("192.0.2.7");
        Assert.Equal(2, Downloads);
    }

    [Fact]
    public void ConcurrentLookupsShareOneDownload()
    {
        var service = Service();
        var found = new bool[4];

        // Four lookups start at once on an empty folder; all must succeed with exactly one
        // download, so concurrent callers wait on that same download.
        Parallel.For(0, found.Length, i => found[i] = service.GetLocationForIpAddress("192.0.2.7").Found);

        Assert.All(found, Assert.True);
        Assert.Equal(1, Downloads);
    }

    [Fact]
    public void GivesAnEmptyModelForAnUnknownAddressAndLogsOnlyAFailedDownload()
    {
        var service = Service();

        // An address absent from the database is a plain miss, not an error.
        Assert.False(service.GetLocationForIpAddress("203.0.113.200").Found);
        Assert.DoesNotContain(log.Entries, e => e.Level == LogLevel.Error);

        // Stopping the server and deleting the file force the next lookup into a failed download.
        // That lookup must give an empty model and exactly one error entry.
        server.Kill();
        server.WaitForExit();
        File.Delete(DatabaseFile);
        var model = service.GetLocationForIpAddress("192.0.2.7");

        Assert.Equal((false, null, null), (model.Found, model.City, model.Country));
        Assert.Single(log.Entries, e => e.Level == LogLevel.Error);
    }

    public void Dispose()
    {
        // The last test may already have killed the server, so Kill runs only while it is still
        // alive.
        if (!server.HasExited) server.Kill();
        server.Dispose();
        factory.Dispose();
        Directory.Delete(folder, true);
    }

    private sealed class Recorder : ILogger
    {
        public List<(LogLevel Level, string Message)> Entries { get; } = new();

        public IDisposable BeginScope<TState>(TState state) => null;

        public bool IsEnabled(LogLevel logLevel) => true;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            // The lock is needed because the Parallel.For test logs from several threads, and
            // List<T> does not allow concurrent writes.
            lock (Entries) Entries.Add((logLevel, formatter(state, exception)));
        }
    }
}
