/*
 * Error page that keeps the request's trace identifier for display and logs the IdentityServer
 * error message looked up by errorId. Anonymous users may open it, and its responses are never
 * cached.
 */
using IdentityServer.Code;
using IdentityServer4.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace IdentityServer.Pages;

[AllowAnonymous]
[ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
public class ErrorModel(IIdentityServerInteractionService interactionService, ILogger<ErrorModel> logger) : CulturePageModel
{
    public string RequestId { get; set; }

    public bool ShowRequestId => true;

    public async Task OnGetAsync(string errorId)
    {
        RequestId = HttpContext.TraceIdentifier;
        var response = await interactionService.GetErrorContextAsync(errorId);
        logger.LogError(response?.Error);
    }
}
