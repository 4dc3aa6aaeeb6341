/*
 * Moves a web user off a stored plain-text password onto a random salt and PBKDF2 hash, then
 * persists through the repository manager given at construction.
 */
using mellevan.web.shared.repository.Managers.Interfaces;
using mellevan.web.shared.repository.Models;
using mellevan.web.shared.services.Interfaces;

namespace mellevan.web.shared.services;

public class SecurityService : ISecurityService
{
    private readonly IAuthenticationRepositoryManager _authenticationRepositoryManager;

    public SecurityService(IAuthenticationRepositoryManager authenticationRepositoryManager)
    {
        _authenticationRepositoryManager = authenticationRepositoryManager;
    }

    /// <summary>
    /// Replaces the legacy plain-text password with a salted hash of it and saves the user.
    /// </summary>
    public async Task GeneratePassword(WebUser webUser)
    {
        webUser.PWSalt = HashingService.GenerateSalt();
        // Hashes with the salt set just above, so the salt must be assigned first; Password is
        // expected to be set.
        webUser.PWHash = HashingService.ComputeHash(webUser.Password!, webUser.PWSalt);
        // Cleared only after hashing, leaving the salt and hash as what gets saved.
        webUser.Password = null;
        await _authenticationRepositoryManager.SaveAsync();
    }
}
