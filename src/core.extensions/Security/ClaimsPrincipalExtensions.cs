/*
 * Reads the request's user and two of its claims; a missing context, user, claim or unparsable id
 * gives null instead of an exception, so callers pick their own default.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Http;

namespace core.extensions.Security;

public static class ClaimsPrincipalExtensions
{
    public static ClaimsPrincipal? GetUser(this IHttpContextAccessor httpContextAccessor)
    {
        return httpContextAccessor.HttpContext?.User;
    }

    /// <summary>
    /// The Guid in the NameIdentifier claim, else null.
    /// </summary>
    public static Guid? GetUserId(this ClaimsPrincipal? user)
    {
        // An id claim that is not a Guid, such as 'abc', also gives null.
        return Guid.TryParse(user?.FindFirst(ClaimTypes.NameIdentifier)?.Value, out var userId) ? userId : null;
    }

    public static string? GetCulture(this ClaimsPrincipal? user)
    {
        return user?.FindFirst("culture")?.Value;
    }
}
