/*
 * Checks the seeded configuration and user stores through the shared database fixture, and checks
 * that a second migration run adds nothing. AssertSeeded opens its own scope and compares clients,
 * scopes, resources and users with exact sorted lists, so a duplicate row from a rerun shows up as
 * a mismatch. The Database collection keeps these tests from running in parallel with the other
 * tests on that fixture.
 */
using System.Linq;
using IdentityServer.Services.Migration.Abstractions;
using IdentityServer4.EntityFramework.DbContexts;
using IdentityServer4.Models;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace IdentityServer.Tests;

[Collection("Database")]
public class MigrationTests(DatabaseFixture fixture)
{
    [Fact]
    public void StartUpSeedsTheStoresAndARerunAddsNothing()
    {
        AssertSeeded();

        // Runs start-up migration and seeding a second time on the same database; the next check
        // fails if that added rows.
        Program.MigrateInDevelopment(fixture.Factory.Services);

        AssertSeeded();
    }

    [Fact]
    public void ApiScopeServiceChangesNothingForAnUnknownClient()
    {
        using var scope = fixture.Factory.Services.CreateScope();
        var apiScopes = scope.ServiceProvider.GetRequiredService<IApiScopeService>();

        // Both calls name a client that does not exist. They must only log the message checked
        // below and leave the change tracker empty, so nothing would be saved.
        apiScopes.Save("unknown-client", [new ApiScope("unknown-scope")]);
        apiScopes.Delete("unknown-client", ["erp"]);

        Assert.Empty(scope.ServiceProvider.GetRequiredService<ConfigurationDbContext>().ChangeTracker.Entries());
        Assert.Contains("Client 'unknown-client' could not be found.", fixture.LogMessages);
    }

    private void AssertSeeded()
    {
        using var scope = fixture.Factory.Services.CreateScope();
        var configuration = scope.ServiceProvider.GetRequiredService<ConfigurationDbContext>();
        // Include loads the child collections in the same query, so the asserts below can read
        // them.
        var clients = configuration.Clients.Include(c => c.AllowedScopes).Include(c => c.AllowedGrantTypes).Include(c => c.RedirectUris).ToList();

        // Order() sorts before comparing, so the row order in the database does not matter.
        Assert.Equal(new[] { "inbound-api", "mobile-app", "valnotor-client" }, clients.Select(c => c.ClientId).Order());
        var main = clients.Single(c => c.ClientId == "valnotor-client");
        Assert.Equal(new[] { "authorization_code", "password" }, main.AllowedGrantTypes.Select(g => g.GrantType).Order());
        Assert.Equal(new[] { "http://localhost:4200/auth-callback", "http://localhost:4200/auth-callback-silent" }, main.RedirectUris.Select(u => u.RedirectUri).Order());
        var inbound = clients.Single(c => c.ClientId == "inbound-api");
        Assert.Equal(new[] { "address", "databases", "deal", "debit", "document", "email", "erp", "erp.init", "offline_access", "openid", "profile", "workitem" },
            inbound.AllowedScopes.Select(s => s.Scope).Order());
        Assert.True(inbound.AllowOfflineAccess);
        Assert.False(inbound.AllowRememberConsent);

        Assert.Equal(new[] { "databases", "email", "openid", "profile" }, configuration.IdentityResources.Select(r => r.Name).Order());
        Assert.Equal(new[] { "address", "deal", "debit", "document", "erp", "erp.init", "management", "workitem" }, configuration.ApiScopes.Select(s => s.Name).Order());
        Assert.Equal("valnotor-api", configuration.ApiResources.Single().Name);

        var users = scope.ServiceProvider.GetRequiredService<UserManager<User>>();
        var initializer = users.FindByNameAsync("initializer").Result;
        // Exactly one of the initializer's claims may carry the value Initializer; a second
        // seeding run would show up as two.
        Assert.Single(users.GetClaimsAsync(initializer).Result, claim => claim.Value == "Initializer");
        Assert.NotNull(users.FindByNameAsync("peldafen").Result);
    }
}
