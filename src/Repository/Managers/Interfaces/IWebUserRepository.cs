/*
 * Web-user lookups by name or email; the client-portal variants, as the in-memory store shows,
 * skip users without a ClientPortalUser.
 */
using mellevan.web.shared.repository.Models;

namespace mellevan.web.shared.repository.Managers.Interfaces;

public interface IWebUserRepository
{
    Task<WebUser?> GetByNameAsync(string username);
    Task<WebUser?> GetClientPortalUserByNameAsync(string username);
    Task<IList<WebUser>> GetClientPortalUsersByEmailAsync(string email);
    Task<WebUser?> GetByEmailAsync(string email);
}
