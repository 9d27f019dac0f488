using System;
using System.Collections.Generic;
using System.IO;
using IdentityServer;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IdentityServer.Tests;

/// <summary>
/// The program as Program and Startup build it, on test databases of its own, so a running
/// development instance keeps its data.
/// </summary>
public class IdentityServerFactory : WebApplicationFactory<Program>
{
    public static string ConnectionString(string database) =>
        $"Host=localhost;Port=5432;Database={database};Username=identityserver;Password=identityserver";

    public Dictionary<string, string> Settings { get; } = new()
    {
        ["IdentityServer:DbConfig:ConnectionString"] = ConnectionString("identityserver_test"),
        ["IdentityServer:ConfigurationStoreDbConfig:ConnectionString"] = ConnectionString("identityserver_configuration_test"),
        ["IdentityServer:OperationalStoreDbConfig:ConnectionString"] = ConnectionString("identityserver_operational_test"),
        ["IdentityServer:HupDbConfig:ConnectionString"] = ConnectionString("hup_test"),
        ["IdentityServer:Issuer"] = "http://localhost",
    };

    /// <summary>The full path of a file of the repository, such as a stand-in's script.</summary>
    public static string RepositoryFile(string path)
    {
        var directory = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(directory.FullName, path))) directory = directory.Parent;
        return Path.Combine(directory.FullName, path);
    }

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseEnvironment("Development");
        builder.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(Settings));
    }
}
