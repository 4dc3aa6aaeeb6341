/*
 * Contract for the request user's id, culture and permission checks.
 */
namespace mellevan.web.shared.services.interfaces;

public interface ICurrentUserService
{
    Guid GetCurrentUserId();
    string? GetCurrentUserCulture();
    Task<bool> CurrentUserHasPermission(string claimName);
}
