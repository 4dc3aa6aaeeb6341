namespace mellevan.web.shared.repository.Managers.Interfaces;

/// <summary>
/// The caller's store of web users and client portals.
/// </summary>
public interface IAuthenticationRepositoryManager
{
    IWebUserRepository WebUsers { get; }
    IClientPortalRepository ClientPortals { get; }
    Task SaveAsync();
}
