/*
 * Checks how e-mails are rendered and sent. One test sends the MfaDeviceLogin template through
 * SendTemplatedEmailService to an SMTP sink on loopback, then reads the envelope, headers and
 * decoded HTML. Another builds a TemplatedEmailGenerator directly to show that footer links take
 * the culture current at construction. The last checks the translation dictionary's fallbacks.
 * Generic methods and types are closed over the internal template type by reflection, and every
 * change of CurrentCulture is undone in finally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IdentityServer.Models.Email;
using IdentityServer.Services;
using IdentityServer.Services.Email;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace IdentityServer.Tests;

public class EmailTests
{
    // The templates are internal to the program, so the tests name them by reflection.
    private static readonly Type MfaDeviceLogin = typeof(General).Assembly.GetType("IdentityServer.Templates.Email.MfaDeviceLogin");

    [Fact]
    public async Task MfaDeviceLoginMailReachesSmtpSink()
    {
        using var sink = new SmtpSink();
        using var factory = new IdentityServerFactory();
        factory.Settings["SmtpConfig:Port"] = sink.Port.ToString();
        var culture = CultureInfo.CurrentCulture;
        // de-CH while sending, so the imprint link below carries culture=de-CH.
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-CH");
        try
        {
            using var scope = factory.Services.CreateScope();
            var service = scope.ServiceProvider.GetRequiredService<SendTemplatedEmailService>();
            var send = typeof(SendTemplatedEmailService).GetMethod(nameof(SendTemplatedEmailService.SendTemplatedEmailAsync))
                .MakeGenericMethod(MfaDeviceLogin, typeof(MfaDeviceMailModel));
            MfaDeviceMailModel Model(params string[] receivers) => new()
            {
                Receivers = receivers,
                Subject = "New device login",
                BaseUrl = "http://localhost:4200/",
                ManageAccountLink = "http://localhost:4200/account?tab=devices",
                RequestInfo = new() { IPAddress = "203.0.113.7", ApproximateLocation = "Bern <CH>", OS = "Linux", Browser = "Firefox & Co", Language = "de-CH" },
            };

            await (Task)send.Invoke(service, [Model("anna@example.ch", "ben@example.ch")]);
            // Assert.ThrowsAsync needs exactly ArgumentException from the returned task. An
            // exception thrown by Invoke itself would be wrapped in TargetInvocationException and
            // fail this check.
            await Assert.ThrowsAsync<ArgumentException>(() => (Task)send.Invoke(service, [Model()]));

            // Single also shows that the call without receivers sent nothing.
            var mail = Assert.Single(sink.Mails);
            // Receivers are kept as written after RCPT TO:, angle brackets included.
            Assert.Equal(["<anna@example.ch>", "<ben@example.ch>"], mail.Receivers);
            Assert.Contains("Subject: New device login", mail.Data);
            Assert.Contains("Content-Type: text/html; charset=utf-8\r\nContent-Transfer-Encoding: base64", mail.Data);
            var body = mail.Body;
            Assert.Contains("Dear Valnotor user\r\n", body);
            Assert.Contains("A new login on a device was successfully performed.\r\n", body);
            Assert.Contains("Best regards", body);
            Assert.Contains("Valnotor team", body);
            // Model values are HTML-encoded: <CH> becomes &lt;CH&gt; and & becomes &amp;.
            Assert.Contains("Approximate Location: 203.0.113.7 / Bern &lt;CH&gt;", body);
            Assert.Contains("Browser: Firefox &amp; Co", body);
            Assert.Contains("href=\"http://localhost:4200/account?tab=devices\"", body);
            Assert.Contains("src=\"http://localhost:4200/assets/images/logos/valnotor_logo.png\"", body);
            Assert.Contains("href=\"http://127.0.0.1:9002/api/v1/regulation/DownloadImprint?culture=de-CH\"", body);
            Assert.Contains($"&copy; {DateTime.UtcNow.Year} Valnotor – Powered by", body);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public async Task FooterLinksResolveUnderApiUrlInConstructingCulture()
    {
        var config = new IdentityServerConfig { ValnotorApiUrl = "http://api.test/api/v1/", ValnotorClientUrl = "http://app.test/" };
        var translations = new TranslationDictionary(new Dictionary<(string, string), string>());
        var culture = CultureInfo.CurrentCulture;
        // fr-CH holds only while constructing and is undone before rendering, so the fr-CH in the
        // links below shows the culture was taken at construction.
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("fr-CH");
        object generator;
        try
        {
            // The two arguments select the generator's constructor that takes the translations and
            // the config.
            generator = Activator.CreateInstance(typeof(TemplatedEmailGenerator<,>).MakeGenericType(MfaDeviceLogin, typeof(MfaDeviceMailModel)), translations, config);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        var html = await (Task<string>)generator.GetType().GetMethod("RenderEmailAsync")
            .Invoke(generator, [new MfaDeviceMailModel { BaseUrl = "http://app.test/", RequestInfo = new() }]);
        // The expected URL drops v1, which matches resolving a relative path against a base
        // without a trailing slash: the last segment is replaced. The configured URL ends in a
        // slash and keeps v1 in the rendered links.
        var imprintUrl = (string)generator.GetType().GetMethod("GetImprintUrl").Invoke(generator, [new Uri("http://api.test/api/v1"), "it-CH"]);

        Assert.Contains("href=\"http://api.test/api/v1/regulation/DownloadLegalInfo?culture=fr-CH\"", html);
        Assert.Contains("href=\"http://api.test/api/v1/regulation/DownloadDataProtectionPolicy?culture=fr-CH\"", html);
        Assert.Equal("http://api.test/api/regulation/DownloadImprint?culture=it-CH", imprintUrl);
    }

    [Fact]
    public void DictionaryHoldsNeutralTextsPerLanguageAndFallsBackToKey()
    {
        using var factory = new IdentityServerFactory();
        var translations = factory.Services.GetRequiredService<TranslationDictionary>();

        foreach (var language in new[] { "de-CH", "en-CH", "fr-CH", "it-CH" })
        {
            Assert.Equal("Legal Notice", translations.Get("Email.Impressum", language));
        }
        // en-US has no entries, so the key itself comes back, as it does for an unknown key.
        Assert.Equal("Email.Impressum", translations.Get("Email.Impressum", "en-US"));
        Assert.Equal("Email.NoSuchKey", translations.Get("Email.NoSuchKey", "de-CH"));
    }

    /// <summary>
    /// Speaks just enough SMTP on 127.0.0.1 (a free port) to take mails and keep their receivers
    /// and DATA.
    /// </summary>
    private sealed class SmtpSink : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port, which is read back through Port after Start.
        /// </summary>
        private readonly TcpListener listener = new(IPAddress.Loopback, 0);
        /// <summary>
        /// Cancels itself after 60 seconds, so the accept loop ends even if Dispose is never
        /// reached.
        /// </summary>
        private readonly CancellationTokenSource stop = new(TimeSpan.FromSeconds(60));

        public SmtpSink()
        {
            listener.Start();
            _ = Task.Run(AcceptAsync);
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public List<Mail> Mails { get; } = [];

        /// <summary>
        /// Serves one connection at a time. AcceptTcpClientAsync and ReadLineAsync throw once stop
        /// is cancelled, which ends the discarded task.
        /// </summary>
        private async Task AcceptAsync()
        {
            while (!stop.IsCancellationRequested)
            {
                using var client = await listener.AcceptTcpClientAsync(stop.Token);
                using var stream = client.GetStream();
                using var reader = new StreamReader(stream, Encoding.ASCII);
                using var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                await writer.WriteLineAsync("220 sink");
                var receivers = new List<string>();
                string line;
                while ((line = await reader.ReadLineAsync(stop.Token)) != null)
                {
                    if (line.StartsWith("RCPT TO:", StringComparison.OrdinalIgnoreCase)) receivers.Add(line[8..]);
                    if (line.Equals("QUIT", StringComparison.OrdinalIgnoreCase)) { await writer.WriteLineAsync("221 bye"); break; }
                    // Every other command, EHLO and MAIL FROM included, gets a bare 250, so the
                    // sender sees no extensions such as STARTTLS or AUTH.
                    if (!line.Equals("DATA", StringComparison.OrdinalIgnoreCase)) { await writer.WriteLineAsync("250 ok"); continue; }

                    await writer.WriteLineAsync("354 go on");
                    var data = new StringBuilder();
                    // DATA ends at a line holding a single dot. A leading dot on other lines is
                    // the sender's stuffing and is removed, so ..x becomes .x.
                    while ((line = await reader.ReadLineAsync(stop.Token)) is not (null or "."))
                    {
                        data.Append(line.StartsWith('.') ? line[1..] : line).Append("\r\n");
                    }
                    lock (Mails) Mails.Add(new Mail(receivers, data.ToString()));
                    await writer.WriteLineAsync("250 queued");
                }
            }
        }

        public void Dispose()
        {
            stop.Cancel();
            listener.Stop();
        }
    }

    /// <summary>
    /// Data holds every DATA line with CRLF ends. Body takes what follows the first empty line, and
    /// FromBase64String skips the line breaks inside it.
    /// </summary>
    private sealed record Mail(List<string> Receivers, string Data)
    {
        /// <summary>The body after the headers, undone from base64 (as SmtpClient sends UTF-8).</summary>
        public string Body => Encoding.UTF8.GetString(Convert.FromBase64String(Data[(Data.IndexOf("\r\n\r\n") + 4)..]));
    }
}
