/*
 * Serves web users, client portals and per-user permission lists from configuration sections. One
 * object implements the manager and both repository interfaces, so WebUsers and ClientPortals both
 * return that same object. The permission service reads the Permissions section again on every
 * call.
 */
using mellevan.web.shared.repository.Managers.Interfaces;
using mellevan.web.shared.repository.Models;
using mellevan.web.shared.services.Interfaces;
using Microsoft.Extensions.Configuration;

/// <summary>
/// Stands for the web app's database: the web users and client portals of the configuration.
/// </summary>
public class InMemoryAuthenticationRepositoryManager : IAuthenticationRepositoryManager, IWebUserRepository, IClientPortalRepository
{
    /// <summary>
    /// Lookups hand out these list elements themselves, not copies, so any change a caller makes
    /// shows up in later lookups.
    /// </summary>
    private readonly List<WebUser> _webUsers;
    private readonly List<ClientPortal> _clientPortals;

    public InMemoryAuthenticationRepositoryManager(IConfiguration configuration)
    {
        // Get returns null for a missing section, so ?? [] leaves an empty list, and every lookup
        // then yields null or an empty result instead of throwing.
        _webUsers = configuration.GetSection("WebUsers").Get<List<WebUser>>() ?? [];
        _clientPortals = configuration.GetSection("ClientPortals").Get<List<ClientPortal>>() ?? [];
    }

    /// <summary>
    /// Both repository views are this one object, so they share the two lists.
    /// </summary>
    public IWebUserRepository WebUsers => this;
    public IClientPortalRepository ClientPortals => this;

    // The users are changed in place, so there is nothing left to write.
    public Task SaveAsync() => Task.CompletedTask;

    /// <summary>
    /// String == compares ordinally and case-sensitively, so 'Anna' does not find 'anna'; with
    /// duplicate names the first in configuration order wins.
    /// </summary>
    public Task<WebUser?> GetByNameAsync(string username) => Task.FromResult(_webUsers.FirstOrDefault(webUser => webUser.Username == username));

    /// <summary>
    /// Same name match, but a user with no ClientPortalUser is skipped, so a staff user of that
    /// name gives null.
    /// </summary>
    public Task<WebUser?> GetClientPortalUserByNameAsync(string username) => Task.FromResult(_webUsers.FirstOrDefault(webUser => webUser.Username == username && webUser.ClientPortalUser != null));

    /// <summary>
    /// May return several users for one email, or an empty list.
    /// </summary>
    public Task<IList<WebUser>> GetClientPortalUsersByEmailAsync(string email) => Task.FromResult<IList<WebUser>>(_webUsers.Where(webUser => webUser.Email == email && webUser.ClientPortalUser != null).ToList());

    public Task<WebUser?> GetByEmailAsync(string email) => Task.FromResult(_webUsers.FirstOrDefault(webUser => webUser.Email == email));

    public Task<ClientPortal?> GetByLoginPathAsync(string loginPath) => Task.FromResult(_clientPortals.FirstOrDefault(clientPortal => clientPortal.LoginPath == loginPath));

    /// <summary>
    /// A null loginPath matches a portal whose LoginPath is also null, since null == null is true.
    /// </summary>
    public Task<bool> ClientPortalExistsAsync(string? loginPath) => Task.FromResult(_clientPortals.Any(clientPortal => clientPortal.LoginPath == loginPath));
}

/// <summary>
/// Stands for the web app's store of permissions: the Permissions section, by user id.
/// </summary>
public class InMemoryUserClaimsService : IUserClaimsService
{
    private readonly IConfiguration _configuration;

    public InMemoryUserClaimsService(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    /// <summary>
    /// The Guid formats with hyphens, so a key such as Permissions:{that form of the id} is read; a
    /// missing key gives an empty list.
    /// </summary>
    public Task<IList<string>> GetUserPermissionsAsync(Guid userId) => Task.FromResult<IList<string>>(_configuration.GetSection($"Permissions:{userId}").Get<List<string>>() ?? []);
}
