/*
 * Contract for producing password data for a given web user.
 */
using mellevan.web.shared.repository.Models;

namespace mellevan.web.shared.services.Interfaces;

public interface ISecurityService
{
    Task GeneratePassword(WebUser webUser);
}
