/*
 * Calls ApiRestService.ResendConfirmationMailAsync against the Python Valnotor API from
 * stubs/valnotor-api, started as a child process, with the factory's ValnotorApiUrl pointed at it.
 * One test checks that known and unknown addresses both come back as the API's own answer. The
 * other swaps Serilog's global logger for a list sink, to see that an error status is logged and
 * turned into a failed, empty answer. The global logger is put back in finally. These tests build
 * their own factory rather than the shared database fixture.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using IdentityServer.Code.WebServices;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Xunit;

namespace IdentityServer.Tests;

public class ApiRestServiceTests
{
    [Fact]
    public async Task ResendConfirmationMailGivesTheApiAnswer()
    {
        // The Python API knows only the addresses given here.
        using var api = ValnotorApi.Start("anna@example.com");
        using var factory = new IdentityServerFactory();
        // Set before Services is first read, since WebApplicationFactory builds its host on that
        // first read.
        factory.Settings["IdentityServer:ValnotorApiUrl"] = api.BaseUrl;
        var service = factory.Services.GetRequiredService<ApiRestService>();

        var known = await service.ResendConfirmationMailAsync("anna@example.com");
        var unknown = await service.ResendConfirmationMailAsync("carl@example.com");

        Assert.True(known.Success);
        Assert.Contains("anna@example.com", known.Message);
        // An unknown address is still an API answer: Success is false and the message names the
        // address.
        Assert.False(unknown.Success);
        Assert.Contains("carl@example.com", unknown.Message);
    }

    [Fact]
    public async Task ErrorStatusIsLoggedAndGivesTheDefault()
    {
        var sink = new ListSink();
        var previous = Log.Logger;
        Log.Logger = new LoggerConfiguration().WriteTo.Sink(sink).CreateLogger();
        try
        {
            using var api = ValnotorApi.Start();
            using var factory = new IdentityServerFactory();
            factory.Settings["IdentityServer:ValnotorApiUrl"] = api.BaseUrl;

            // No users are known, and the test expects the Python API to answer 400 for an address
            // that is not one.
            var answer = await factory.Services.GetRequiredService<ApiRestService>().ResendConfirmationMailAsync("not-an-address");

            Assert.False(answer.Success);
            Assert.Equal("", answer.Message);
            Assert.Contains(sink.Events, e => e.Level == LogEventLevel.Error && e.Exception?.Message.Contains("400") == true);
        }
        finally
        {
            Log.Logger = previous;
        }
    }

    private class ListSink : ILogEventSink
    {
        public List<LogEvent> Events { get; } = new();
        public void Emit(LogEvent logEvent) => Events.Add(logEvent);
    }

    /// <summary>The stand-in Valnotor API (stubs/valnotor-api) as a child process on a free port.</summary>
    private sealed class ValnotorApi : IDisposable
    {
        private readonly Process process;

        public string BaseUrl { get; }

        private ValnotorApi(Process process, string baseUrl) => (this.process, BaseUrl) = (process, baseUrl);

        public static ValnotorApi Start(params string[] users)
        {
            var info = new ProcessStartInfo("python3") { RedirectStandardOutput = true };
            info.ArgumentList.Add(IdentityServerFactory.RepositoryFile("stubs/valnotor-api/valnotor_api.py"));
            info.ArgumentList.Add("0");
            foreach (var user in users)
                info.ArgumentList.Add(user);
            var process = Process.Start(info);
            var firstLine = process.StandardOutput.ReadLineAsync();
            // Waits up to ten seconds for the first stdout line, which is the base URL. A timeout
            // or a closed stdout kills the process and throws.
            if (!firstLine.Wait(TimeSpan.FromSeconds(10)) || firstLine.Result == null)
            {
                process.Kill();
                throw new TimeoutException("The Valnotor API stand-in did not start");
            }
            return new ValnotorApi(process, firstLine.Result);
        }

        public void Dispose()
        {
            process.Kill();
            // Waits up to five seconds for the killed process to end before its handle is
            // released.
            process.WaitForExit(5000);
            process.Dispose();
        }
    }
}
