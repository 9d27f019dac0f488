/*
 * Health check: GET Ping/Check returns an empty JSON string, and AllowAnonymous lets callers reach
 * it without authentication.
 */
using System.IO.Compression;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Authorization;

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
            return new JsonResult("");
        }
    }
}
