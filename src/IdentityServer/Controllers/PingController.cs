/*
 * Anonymous health check. GET Ping/Check returns an empty 200 with no role filter.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace IdentityServer.Controllers
{
    [ApiController]
    [Route("[controller]")]
    public class PingController : ControllerBase
    {
        [AllowAnonymous]
        [HttpGet("[action]")]
        public IActionResult Check()
        {
            return Ok();
        }
    }
}
