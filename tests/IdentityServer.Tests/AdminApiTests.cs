/*
 * Drives the admin actions of the Authentication and Client controllers through the test host and
 * checks what they leave in the stores. Tokens come from the password grant for valnotor-client
 * and are put on a fresh HttpClient as a bearer header. Every test therefore passes the token
 * endpoint first and then the API's checks of issuer, audience and role. Results are read back
 * through UserManager and ConfigurationDbContext in their own scopes, not through the API. All
 * tests share one fixture database, so they make fresh names with Guid suffixes.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using IdentityServer4.EntityFramework.DbContexts;
using IdentityServer4.Models;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace IdentityServer.Tests;

/// <summary>
/// Joins the Database collection, so xUnit builds one DatabaseFixture for all its classes and runs
/// their tests one after another, not in parallel.
/// </summary>
[Collection("Database")]
public class AdminApiTests(DatabaseFixture fixture)
{
    [Fact]
    public async Task WithoutTheInitializerRoleEveryActionIsUnauthorized()
    {
        var withoutToken = fixture.Factory.CreateClient();
        // A token for peldafen, a user this test expects to be refused for lacking the Initializer
        // role.
        var withoutRole = await ClientWithTokenAsync("peldafen", "Peldafen#2026");
        // The initializer's tokens for no API scope (so for no audience) and from another issuer.
        var withoutAudience = await ClientWithTokenAsync("initializer", "Initializer#2026", extra: ("scope", "openid profile"));
        var otherIssuer = await ClientWithTokenAsync("initializer", "Initializer#2026", "http://other.example");

        // Seven actions times four clients: every pair must give 401 with the same text, so the
        // answer never shows whether the token, audience, issuer or role was missing.
        foreach (var action in new[] { "Authentication/CreateUser", "Authentication/ChangePassword", "Authentication/ResetPassword", "Authentication/SetEmailConfirmed", "Authentication/DeleteUser", "Authentication/CreateInboundClient", "Client/SaveInboundClient" })
        {
            foreach (var client in new[] { withoutToken, withoutRole, withoutAudience, otherIssuer })
            {
                var response = await client.PostAsJsonAsync(action, new { userName = "initializer" });
                Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
                Assert.Equal("Missing role 'Initializer'.", await response.Content.ReadAsStringAsync());
            }
        }
    }

    [Fact]
    public async Task InitializerManagesUsers()
    {
        var client = await ClientWithTokenAsync("initializer", "Initializer#2026");
        // The N format gives 32 hex digits without hyphens, so each run gets a user name not
        // already in the shared database.
        var name = $"bob.{Guid.NewGuid():N}@example.com";

        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("Authentication/CreateUser", new { userName = name, email = name, password = "Bob#2026pw" })).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("Authentication/ChangePassword", new { userName = name, currentPassword = "Bob#2026pw", newPassword = "Bob#2027pw" })).StatusCode);
        Assert.True(await CheckPasswordAsync(name, "Bob#2027pw"));
        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("Authentication/ResetPassword", new { userName = name, newPassword = "Bob#2028pw" })).StatusCode);
        Assert.True(await CheckPasswordAsync(name, "Bob#2028pw"));
        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("Authentication/SetEmailConfirmed", new { userName = name })).StatusCode);
        Assert.True((await FindUserAsync(name)).EmailConfirmed);
        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("Authentication/DeleteUser", new { userName = name })).StatusCode);
        Assert.Null(await FindUserAsync(name));

        // CreateInboundClient creates the client and leaves the users alone.
        await client.PostAsJsonAsync("Authentication/CreateUser", new { userName = name, password = "Bob#2026pw" });
        var id = $"erp-{Guid.NewGuid():N}";
        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("Authentication/CreateInboundClient", new { userName = name, id, secret = "inbound-secret" })).StatusCode);
        Assert.NotNull(await FindUserAsync(name));
        using var scope = fixture.Factory.Services.CreateScope();
        Assert.Single(scope.ServiceProvider.GetRequiredService<ConfigurationDbContext>().Clients, c => c.ClientId == id);
    }

    [Fact]
    public async Task UserActionsAnswerIdentityErrorsAndUnknownUsers()
    {
        var client = await ClientWithTokenAsync("initializer", "Initializer#2026");

        // A four-character password is expected to fail with Identity's PasswordTooShort code in
        // the 400 body.
        var weak = await client.PostAsJsonAsync("Authentication/CreateUser", new { userName = "weak@example.com", password = "weak" });
        Assert.Equal(HttpStatusCode.BadRequest, weak.StatusCode);
        Assert.Contains("PasswordTooShort", await weak.Content.ReadAsStringAsync());

        // A known user with a wrong current password gives 400, while an unknown user gives 404 on
        // the next lines.
        var wrongCurrent = await client.PostAsJsonAsync("Authentication/ChangePassword", new { userName = "peldafen", currentPassword = "wrong", newPassword = "Peldafen#2027" });
        Assert.Equal(HttpStatusCode.BadRequest, wrongCurrent.StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.PostAsJsonAsync("Authentication/ChangePassword", new { userName = "nobody", currentPassword = "a", newPassword = "b" })).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.PostAsJsonAsync("Authentication/DeleteUser", new { userName = "nobody" })).StatusCode);

        // For an unknown user, ResetPassword also names the UserNotFound code in its 404 body.
        var reset = await client.PostAsJsonAsync("Authentication/ResetPassword", new { userName = "nobody", newPassword = "Nobody#2026" });
        Assert.Equal(HttpStatusCode.NotFound, reset.StatusCode);
        Assert.Contains("UserNotFound", await reset.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task SaveInboundClientCreatesThenReplacesOnlyTheSecret()
    {
        var client = await ClientWithTokenAsync("initializer", "Initializer#2026");
        var id = $"erp-{Guid.NewGuid():N}";

        Assert.True(await SaveInboundClientAsync(client, id, "first-secret"));
        Assert.True(await SaveInboundClientAsync(client, id, "second-secret"));

        using var scope = fixture.Factory.Services.CreateScope();
        var configuration = scope.ServiceProvider.GetRequiredService<ConfigurationDbContext>();
        var saved = configuration.Clients.Include(c => c.ClientSecrets).Include(c => c.AllowedScopes).Single(c => c.ClientId == id);
        // Exactly one secret is left, stored as the base64 SHA-256 that Sha256() gives, so the
        // second save replaced the first secret rather than adding to it.
        Assert.Equal("second-secret".Sha256(), saved.ClientSecrets.Single().Value);
        // Order() sorts the stored scope names, so the comparison does not depend on the order the
        // store returns them in.
        Assert.Equal(new[] { "address", "deal", "debit", "document", "erp", "offline_access", "workitem" }, saved.AllowedScopes.Select(s => s.Scope).Order());

        // A stored client without a secret makes the service fail, which comes back as a failed result.
        saved.ClientSecrets.Clear();
        // The entity is tracked by this scope's context, so SaveChanges stores the cleared secrets
        // and the service's next read sees a client without a secret.
        configuration.SaveChanges();
        Assert.False(await SaveInboundClientAsync(client, id, "third-secret"));
    }

    /// <summary>
    /// Every call must answer 200; success or failure is read only from the succeeded field of the
    /// JSON body.
    /// </summary>
    private static async Task<bool> SaveInboundClientAsync(HttpClient client, string id, string secret)
    {
        var response = await client.PostAsJsonAsync("Client/SaveInboundClient", new { id, secret });
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement.GetProperty("succeeded").GetBoolean();
    }

    /// <summary>
    /// The issuer becomes the token client's base address and so the token's iss. The extra pairs
    /// are appended to the token form, as with scope above.
    /// </summary>
    private async Task<HttpClient> ClientWithTokenAsync(string userName, string password, string issuer = "http://localhost", params (string, string)[] extra)
    {
        var tokenClient = fixture.Factory.CreateClient(new WebApplicationFactoryClientOptions { BaseAddress = new Uri(issuer) });
        // The token status is ignored. A refused request has no access_token, and GetProperty then
        // throws KeyNotFoundException.
        var (_, body) = await DatabaseFixture.RequestTokenAsync(tokenClient, "valnotor-client", userName, password, extra);
        var client = fixture.Factory.CreateClient();
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", body.GetProperty("access_token").GetString());
        return client;
    }

    /// <summary>
    /// A new scope per call keeps UserManager from serving entities cached by earlier calls.
    /// FindByNameAsync gives null for an unknown name, which the delete check relies on.
    /// </summary>
    private async Task<User> FindUserAsync(string name)
    {
        using var scope = fixture.Factory.Services.CreateScope();
        return await scope.ServiceProvider.GetRequiredService<UserManager<User>>().FindByNameAsync(name);
    }

    private async Task<bool> CheckPasswordAsync(string name, string password)
    {
        using var scope = fixture.Factory.Services.CreateScope();
        var users = scope.ServiceProvider.GetRequiredService<UserManager<User>>();
        return await users.CheckPasswordAsync(await users.FindByNameAsync(name), password);
    }
}
