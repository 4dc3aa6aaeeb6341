/*
 * Looks up client portals by login path, or checks that one exists.
 */
using mellevan.web.shared.repository.Models;

namespace mellevan.web.shared.repository.Managers.Interfaces;

public interface IClientPortalRepository
{
    Task<ClientPortal?> GetByLoginPathAsync(string loginPath);
    Task<bool> ClientPortalExistsAsync(string? loginPath);
}
