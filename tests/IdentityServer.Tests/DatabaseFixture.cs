/*
 * Builds one test host for the Database collection and resets its databases before any test runs.
 * The constructor routes all Serilog events into LogMessages and deletes the identity,
 * configuration and grant databases. It recreates the HUP database empty and runs schema.sql into
 * it, then lets Program.MigrateInDevelopment migrate and seed as at start-up. RequestTokenAsync
 * and ReadToken are the static helpers the tests use to get and decode tokens.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Text.Json;
using System.Threading.Tasks;
using Data;
using IdentityServer4.EntityFramework.DbContexts;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Xunit;

namespace IdentityServer.Tests;

/// <summary>
/// Empty test databases (the HUP one made by its stand-in schema), then the program's own start-up
/// migration and seeding. Log events are kept, so tests can read what the program logged.
/// </summary>
public class DatabaseFixture : IDisposable, ILogEventSink
{
    public ConcurrentQueue<string> LogMessages { get; } = new();

    public IdentityServerFactory Factory { get; } = new();

    public DatabaseFixture()
    {
        // Set first, so events from building the host and from the migration are kept; the Debug
        // minimum lets debug events through too.
        Log.Logger = new LoggerConfiguration().MinimumLevel.Debug().WriteTo.Sink(this).CreateLogger();

        using (var scope = Factory.Services.CreateScope())
        {
            var services = scope.ServiceProvider;
            services.GetRequiredService<IdentityDbContext>().Database.EnsureDeleted();
            services.GetRequiredService<ConfigurationDbContext>().Database.EnsureDeleted();
            services.GetRequiredService<PersistedGrantDbContext>().Database.EnsureDeleted();

            var hup = services.GetRequiredService<HupDbContext>();
            hup.Database.EnsureDeleted();
            // Create makes only an empty database, unlike EnsureCreated, which would also build
            // the model's tables; the tables come from the schema script instead.
            hup.GetService<IRelationalDatabaseCreator>().Create();
            hup.Database.ExecuteSqlRaw(File.ReadAllText(IdentityServerFactory.RepositoryFile("stubs/hup/schema.sql")));
        }

        Program.MigrateInDevelopment(Factory.Services);
    }

    /// <summary>POST /connect/token with the password grant; the answer's status and JSON body.</summary>
    public static async Task<(int status, JsonElement body)> RequestTokenAsync(HttpClient client, string clientId, string userName, string password, params (string, string)[] extra)
    {
        // client_id goes in the form and no secret is sent. Only clients that need no secret pass
        // the token endpoint's client check.
        var form = new List<KeyValuePair<string, string>>
        {
            new("grant_type", "password"), new("client_id", clientId), new("username", userName), new("password", password),
        };
        foreach (var (key, value) in extra) form.Add(new(key, value));

        var response = await client.PostAsync("/connect/token", new FormUrlEncodedContent(form));
        return ((int)response.StatusCode, JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement);
    }

    /// <summary>
    /// ReadJwtToken only decodes the token; it checks neither signature nor lifetime.
    /// </summary>
    public static JwtSecurityToken ReadToken(JsonElement body) => new JwtSecurityTokenHandler().ReadJwtToken(body.GetProperty("access_token").GetString());

    public void Emit(LogEvent logEvent) => LogMessages.Enqueue(logEvent.RenderMessage());

    public void Dispose() => Factory.Dispose();
}

[CollectionDefinition("Database")]
public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
{
}
