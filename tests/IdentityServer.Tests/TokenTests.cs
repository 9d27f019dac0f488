/*
 * Requests password-grant tokens at /connect/token through the shared database fixture and checks
 * the claims they carry. AddHupPersonAsync and AddHupUserInfoAsync create an Identity user with a
 * unique e-mail address plus a matching user-info row in HupDbContext. Each test therefore adds
 * its own data and does not depend on the others. The fixture's RequestTokenAsync returns the
 * status and JSON body, and ReadToken gives the access token. Claims such as users and dbs hold
 * JSON arrays, parsed here with JsonDocument. Tests that need other settings build a separate
 * IdentityServerFactory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;
using Data;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Shared.Entities;
using Xunit;

namespace IdentityServer.Tests;

[Collection("Database")]
public class TokenTests(DatabaseFixture fixture)
{
    /// <summary>
    /// Password of every user that AddHupUserInfoAsync creates.
    /// </summary>
    private const string Password = "Anna#2026pw";

    [Fact]
    public async Task InitializerGetsItsRoleAndTheCompanyDatabaseKey()
    {
        var (companyA, _, _, _) = await AddHupPersonAsync();

        // CompanyId is sent as an extra form field; the initializer's token must then carry that
        // company's database.
        var (status, body) = await DatabaseFixture.RequestTokenAsync(fixture.Factory.CreateClient(), "valnotor-client", "initializer", "Initializer#2026", ("CompanyId", companyA.Id.ToString()));

        Assert.Equal(200, status);
        var token = DatabaseFixture.ReadToken(body);
        Assert.Equal("http://localhost", token.Issuer);
        Assert.Contains(token.Claims, c => c.Type == ClaimTypes.Role && c.Value == "Initializer");
        // dbs is a JSON array, and Single asserts it holds exactly one database.
        var db = JsonDocument.Parse(token.Claims.Single(c => c.Type == "dbs").Value).RootElement.EnumerateArray().Single();
        Assert.Equal(companyA.VelvotoDatabaseName, db.GetProperty("id").GetString());
        var aes = fixture.Factory.Services.GetRequiredService<AesService>();
        // The key is decrypted with the host's AesService and must be the connection string for
        // the company's database.
        Assert.Equal($"Host=localhost;Port=5432;Database={companyA.VelvotoDatabaseName};Username=velvoto;Password=velvoto", aes.Decrypt(db.GetProperty("key").GetString()));
        Assert.Contains(fixture.LogMessages, m => m.StartsWith("Successfully issued token for:"));
    }

    [Fact]
    public async Task HupUserGetsItsUsersAndTheDefaultUser()
    {
        var (companyA, userA, userB, email) = await AddHupPersonAsync();
        var client = fixture.Factory.CreateClient();

        var (_, inbound) = await DatabaseFixture.RequestTokenAsync(client, "inbound-api", email, Password);
        var claims = DatabaseFixture.ReadToken(inbound).Claims.ToList();
        // userB logged in now and userA a day ago, so userB must be the default user.
        Assert.Equal(userB.Id.ToString(), claims.Single(c => c.Type == "defaultuserid").Value);
        Assert.Equal(userA.UserInfoId.ToString(), claims.Single(c => c.Type == "userinfoid").Value);
        var users = JsonDocument.Parse(claims.Single(c => c.Type == "users").Value).RootElement.EnumerateArray().ToList();
        // Three users were added, but the inactive one without a company is left out.
        Assert.Equal(2, users.Count);
        var creator = users.Single(u => u.GetProperty("userId").GetGuid() == userA.Id);
        Assert.True(creator.GetProperty("isCompanyCreateUser").GetBoolean());
        // userA has only the Admin role entity; CompanyCreator is also expected, because companyA
        // names userA as its creator.
        Assert.Equal(new[] { "Admin", "CompanyCreator" }, creator.GetProperty("roles").EnumerateArray().Select(r => r.GetString()));
        // One database for each company: velvoto_a and velvoto_b.
        Assert.Equal(2, JsonDocument.Parse(claims.Single(c => c.Type == "dbs").Value).RootElement.GetArrayLength());

        // Through the main client with a UserId, only that user, and it is the default one.
        var (_, main) = await DatabaseFixture.RequestTokenAsync(client, "valnotor-client", email, Password, ("UserId", userA.Id.ToString()));
        claims = DatabaseFixture.ReadToken(main).Claims.ToList();
        Assert.Equal(userA.Id.ToString(), claims.Single(c => c.Type == "defaultuserid").Value);
        Assert.Equal(userA.Id, JsonDocument.Parse(claims.Single(c => c.Type == "users").Value).RootElement.EnumerateArray().Single().GetProperty("userId").GetGuid());

        // A user without HUP user info gets no HUP claims.
        var (status, peldafen) = await DatabaseFixture.RequestTokenAsync(client, "inbound-api", "peldafen", "Peldafen#2026");
        // The request still succeeds for a user with no user info.
        Assert.Equal(200, status);
        Assert.DoesNotContain(DatabaseFixture.ReadToken(peldafen).Claims, c => c.Type == "userinfoid" || c.Type == "users");
    }

    [Fact]
    public async Task HupUserWithoutACompanyUserOrWithoutUsersGetsATokenThroughTheMobileApp()
    {
        // A user without a company; it is saved only through the user info it is attached to.
        var companyless = new UserEntity { Id = Guid.NewGuid(), IsActive = true };
        var client = fixture.Factory.CreateClient();

        // Two cases. A user info with one company-less user still gets that user as default. A
        // user info with no users gets no defaultuserid claim. Both must get an empty users array.
        foreach (var (email, defaultUserId) in new[] { (await AddHupUserInfoAsync(companyless), companyless.Id.ToString()), (await AddHupUserInfoAsync(), null) })
        {
            var (status, body) = await DatabaseFixture.RequestTokenAsync(client, "mobile-app", email, Password);

            Assert.Equal(200, status);
            var claims = DatabaseFixture.ReadToken(body).Claims.ToList();
            Assert.Equal(defaultUserId, claims.SingleOrDefault(c => c.Type == "defaultuserid")?.Value);
            Assert.Equal("[]", claims.Single(c => c.Type == "users").Value);
        }
    }

    [Fact]
    public async Task BehindAProxyTheIssuerIsTheForwardedOrigin()
    {
        var client = fixture.Factory.CreateClient();
        client.DefaultRequestHeaders.Add("X-Forwarded-Proto", "https");
        client.DefaultRequestHeaders.Add("X-Forwarded-Host", "id.example.com");

        var (_, body) = await DatabaseFixture.RequestTokenAsync(client, "valnotor-client", "initializer", "Initializer#2026");

        Assert.Equal("https://id.example.com", DatabaseFixture.ReadToken(body).Issuer);
    }

    [Fact]
    public async Task WrongPasswordIsInvalidGrantAndLoggedAsFailure()
    {
        var (status, body) = await DatabaseFixture.RequestTokenAsync(fixture.Factory.CreateClient(), "mobile-app", "initializer", "wrong");

        // A bad password is answered with 400 and invalid_grant, as OAuth 2.0 requires.
        Assert.Equal(400, status);
        Assert.Equal("invalid_grant", body.GetProperty("error").GetString());
        Assert.Contains(fixture.LogMessages, m => m.StartsWith("Failed to issue token for:"));
    }

    [Fact]
    public async Task UnknownCompanyOfTheInitializerFailsTheRequest()
    {
        // A random CompanyId matches no company, and the server answers 500 instead of issuing a
        // token.
        var content = new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "password", ["client_id"] = "valnotor-client", ["username"] = "initializer", ["password"] = "Initializer#2026", ["CompanyId"] = Guid.NewGuid().ToString(),
        });

        var response = await fixture.Factory.CreateClient().PostAsync("/connect/token", content);

        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
    }

    [Fact]
    public async Task OutgoingDomainFilterMakesUsersOutsideTheAllowedDomainsInactive()
    {
        var (_, _, _, email) = await AddHupPersonAsync();
        // A separate factory applies the two settings to this host only. The test relies on it
        // reaching the same database, where the user added above lives.
        using var factory = new IdentityServerFactory();
        factory.Settings["IdentityServer:DeactivateUserForOutgoingDomainFilter"] = "true";
        // Only valnotor.ch is allowed. The new user's example.com address falls outside it, so
        // that user is refused with invalid_grant, while the initializer still gets a token.
        factory.Settings["SmtpConfig:AllowedOutgoingDomains"] = "valnotor.ch";
        var client = factory.CreateClient();

        var (outside, body) = await DatabaseFixture.RequestTokenAsync(client, "inbound-api", email, Password);
        var (inside, _) = await DatabaseFixture.RequestTokenAsync(client, "inbound-api", "initializer", "Initializer#2026");

        Assert.Equal(400, outside);
        Assert.Equal("invalid_grant", body.GetProperty("error").GetString());
        Assert.Equal(200, inside);
    }

    /// <summary>
    /// An Identity user and its HUP user info with three users: the creator of company A, a user of
    /// company B who logged in last, and an inactive user without a company.
    /// </summary>
    private async Task<(CompanyEntity companyA, UserEntity userA, UserEntity userB, string email)> AddHupPersonAsync()
    {
        // userA's last login is a day before userB's, so userB is the most recent.
        var userA = new UserEntity { Id = Guid.NewGuid(), IsActive = true, LastLoginDate = DateTime.UtcNow.AddDays(-1) };
        // companyA names userA as its creator.
        var companyA = new CompanyEntity { Id = Guid.NewGuid(), VelvotoDatabaseName = "velvoto_a", CreateUserId = userA.Id };
        userA.Company = companyA;
        userA.UserRoles.Add(new UserRoleEntity { Role = new RoleEntity { Id = Guid.NewGuid(), Name = "Admin" } });
        var userB = new UserEntity { Id = Guid.NewGuid(), IsActive = true, LastLoginDate = DateTime.UtcNow, Company = new CompanyEntity { Id = Guid.NewGuid(), VelvotoDatabaseName = "velvoto_b" } };
        // The third user keeps IsActive at its default of false and has no company.
        return (companyA, userA, userB, await AddHupUserInfoAsync(userA, userB, new UserEntity { Id = Guid.NewGuid() }));
    }

    /// <summary>An Identity user and its HUP user info with the given users; its e-mail address.</summary>
    private async Task<string> AddHupUserInfoAsync(params UserEntity[] users)
    {
        // A new GUID in each address keeps users distinct across tests on the shared database.
        var email = $"anna.{Guid.NewGuid():N}@example.com";
        using var scope = fixture.Factory.Services.CreateScope();
        // The Identity user is created with Password, so the tests can log in as it.
        Assert.True((await scope.ServiceProvider.GetRequiredService<UserManager<User>>().CreateAsync(new User { UserName = email, Email = email }, Password)).Succeeded);

        var hup = scope.ServiceProvider.GetRequiredService<HupDbContext>();
        // The user info carries the same e-mail address as the Identity user created above.
        hup.UserInfos.Add(new UserInfoEntity { Id = Guid.NewGuid(), Email = email, Users = users.ToList() });
        await hup.SaveChangesAsync();
        return email;
    }
}
