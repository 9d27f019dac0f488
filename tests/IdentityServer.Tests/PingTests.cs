/*
 * Checks that GET /Ping/Check on a fresh test host answers 200 OK.
 */
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace IdentityServer.Tests;

public class PingTests
{
    [Fact]
    public async Task CheckAnswersOk()
    {
        using var factory = new IdentityServerFactory();

        var response = await factory.CreateClient().GetAsync("/Ping/Check");

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
    }
}
