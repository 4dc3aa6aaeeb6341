/*
 * Reads the current user's ID and culture from the HTTP context's user claims, and answers
 * permission checks from a list fetched through the claims service and kept for the life of the
 * service instance.
 */
using System.Security.Claims;
using mellevan.web.shared.services.interfaces;
using mellevan.web.shared.services.Interfaces;
using Microsoft.AspNetCore.Http;
using core.extensions.Security;

namespace mellevan.web.shared.services;

public class CurrentUserService: ICurrentUserService
{
    private IHttpContextAccessor _httpContextAccessor;
    private IUserClaimsService _userClaimsService;

    private IList<string> _userPermissions = new List<string>();

    public CurrentUserService(IHttpContextAccessor httpContextAccessor, IUserClaimsService userClaimsService)
    {
        _httpContextAccessor = httpContextAccessor;
        _userClaimsService = userClaimsService;
    }

    public Guid GetCurrentUserId()
    {
        var userId = (_httpContextAccessor?.GetUser()).GetUserId();
        // Returns Guid.Empty when no user ID can be read.
        return userId ?? Guid.Empty;
    }

    public string? GetCurrentUserCulture()
    {
        return (_httpContextAccessor?.GetUser()).GetCulture();
    }

    public async Task<bool> CurrentUserHasPermission(string claimName)
    {
        await UpdateCachedUserPermissions();
        return _userPermissions.Contains(claimName);
    }

    private async Task UpdateCachedUserPermissions()
    {
        // The list is fetched only while empty, so later calls reuse it; a user with no
        // permissions triggers a fetch on every check.
        if (!_userPermissions.Any())
        {
            _userPermissions = await _userClaimsService.GetUserPermissionsAsync(GetCurrentUserId());
        }
    }
}
