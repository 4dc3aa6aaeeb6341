/*
 * Checks logins for the web client and for client portals against web users from the
 * authentication repository. Both checks reject blank input, find the user, require an active
 * account and an allowed role from WebUserRoles, then try the salted hash before the stored
 * Password value. Every failure returns (false, null), which hides the step that rejected the
 * attempt. The other methods look up users by email and portals by login path.
 */
using mellevan.web.shared.constants;
using mellevan.web.shared.models.ClientPortalLogin;
using mellevan.web.shared.models.Login;
using mellevan.web.shared.repository.Managers.Interfaces;
using mellevan.web.shared.repository.Models;
using mellevan.web.shared.services.Interfaces;
using System.Security.Cryptography;
using System.Text;

namespace mellevan.web.shared.services;

public class AccountService
{
    private readonly IAuthenticationRepositoryManager _authenticationRepositoryManager;
    private readonly ISecurityService _securityService;

    public AccountService(IAuthenticationRepositoryManager authenticationRepositoryManager, ISecurityService securityService)
    {
        _authenticationRepositoryManager = authenticationRepositoryManager;
        _securityService = securityService;
    }

    /// <summary>
    /// Returns the user only on success; the username is looked up by name alone, with no email
    /// fallback.
    /// </summary>
    public async Task<(bool isSuccessful, WebUser? webUser)> IsLoginSuccessful(LoginInputModel loginInputModel)
    {
        // validate search input
        if (string.IsNullOrWhiteSpace(loginInputModel.Username) || string.IsNullOrWhiteSpace(loginInputModel.Password))
        {
            return (false, null);
        }

        var webUser = await _authenticationRepositoryManager.WebUsers.GetByNameAsync(loginInputModel.Username);
        // Active is compared with true, so any other value, including false, rejects the login.
        if (webUser == null || webUser.Active != true)
        {
            return (false, null);
        }

        // validate WebUser has web client access
        if (!WebUserRoles.CanAccessWebClient.Contains(webUser.WebUserRoleID))
        {
            return (false, null);
        }

        // compare passwords
        if (!string.IsNullOrWhiteSpace(webUser.PWHash) && !string.IsNullOrWhiteSpace(webUser.PWSalt)
            && ValuesMatch(HashingService.ComputeHash(loginInputModel.Password, webUser.PWSalt), webUser.PWHash))
        {
            return (true, webUser);
        }

        // Reached when there is no hash or salt, or the hash did not match; the entered password
        // is compared as-is with the stored Password value.
        if (!string.IsNullOrWhiteSpace(webUser.Password) && ValuesMatch(webUser.Password, loginInputModel.Password))
        {
            // convert from old to new password
            await _securityService.GeneratePassword(webUser);
            return (true, webUser);
        }

        return (false, null);
    }

    public async Task<(bool isSuccessful, WebUser? webUser)> IsClientPortalLoginSuccessful(ClientPortalLoginInputModel clientPortalLoginInputModel)
    {
        // validate search input
        if (string.IsNullOrWhiteSpace(clientPortalLoginInputModel.Username) || string.IsNullOrWhiteSpace(clientPortalLoginInputModel.Password))
        {
            return (false, null);
        }

        // Check for 'WebUsers' that have that matching username and are tied to a client portal.
        var webUser = await _authenticationRepositoryManager.WebUsers.GetClientPortalUserByNameAsync(clientPortalLoginInputModel.Username);

        // Check for 'WebUsers' that have an email matching that one entered as well as the matching path.
        if (webUser == null)
        {
            // The entered username is tried as an email when no portal user has that name; zero
            // matches leave webUser null for the check below.
            var webUsers = await _authenticationRepositoryManager.WebUsers.GetClientPortalUsersByEmailAsync(clientPortalLoginInputModel.Username);
            if (webUsers.Any())
            {
                // If more than one user is returned, it means the current input matches multiple users and is unreliable and the login attempt is rejected.
                if (webUsers.Count != 1)
                {
                    return (false, null);
                }
                webUser = webUsers.First();
            }
        }

        // User not found or matching client portal user
        if (webUser == null || webUser.Active != true || webUser.ClientPortalUserID == null || webUser.ClientPortalUser == null || webUser.ClientPortalUser.ClientPortalID == null)
        {
            return (false, null);
        }

        // validate WebUser has client portal access
        if (!WebUserRoles.CanAccessClientPortal.Contains(webUser.WebUserRoleID))
        {
            return (false, null);
        }

        // validate user has access to given portal
        if (!string.IsNullOrWhiteSpace(clientPortalLoginInputModel.LoginPath))
        {
            var clientPortal = await _authenticationRepositoryManager.ClientPortals.GetByLoginPathAsync(clientPortalLoginInputModel.LoginPath);
            if (clientPortal != null && clientPortal.ClientPortalID != webUser.ClientPortalUser.ClientPortalID)
            {
                return (false, null);
            }
        }

        // compare passwords
        if (!string.IsNullOrWhiteSpace(webUser.PWHash) && !string.IsNullOrWhiteSpace(webUser.PWSalt)
            && ValuesMatch(HashingService.ComputeHash(clientPortalLoginInputModel.Password, webUser.PWSalt), webUser.PWHash))
        {
            return (true, webUser);
        }

        if (!string.IsNullOrWhiteSpace(webUser.Password) && ValuesMatch(webUser.Password, clientPortalLoginInputModel.Password))
        {
            // convert from old to new password
            await _securityService.GeneratePassword(webUser);
            return (true, webUser);
        }

        return (false, null);
    }

    /// <summary>
    /// Looks up by email only; unlike the login methods it checks neither activity nor role.
    /// </summary>
    public async Task<WebUser?> GetWebuserForExternalLogin(string email)
    {
        return await _authenticationRepositoryManager.WebUsers.GetByEmailAsync(email);
    }

    public async Task<ClientPortal?> IdentifyClientPortalConfigAsync(string? loginPath = null)
    {
        // A blank path returns null without querying the repository.
        if (string.IsNullOrWhiteSpace(loginPath))
        {
            return null;
        }

        return await _authenticationRepositoryManager.ClientPortals.GetByLoginPathAsync(loginPath);
    }

    public async Task<bool> ClientPortalExistsAsync(string? loginPath = null)
    {
        return await _authenticationRepositoryManager.ClientPortals.ClientPortalExistsAsync(loginPath);
    }

    /// <summary>
    /// Two nulls match and one null fails; otherwise the UTF-8 bytes are compared with
    /// FixedTimeEquals, whose running time doesn't depend on where equal-length values first
    /// differ.
    /// </summary>
    private static bool ValuesMatch(string? left, string? right)
    {
        if (left == null || right == null)
        {
            return left == right;
        }

        return CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(left), Encoding.UTF8.GetBytes(right));
    }
}
