namespace mellevan.web.shared.services.Interfaces;

/// <summary>
/// The caller's store of each user's permissions.
/// </summary>
public interface IUserClaimsService
{
    Task<IList<string>> GetUserPermissionsAsync(Guid userId);
}
