/*
 * Tests AccountService against a mocked repository manager, with a real SecurityService over the
 * same mock. Helpers register users on the mock and reduce each login to its bool outcome. The
 * cases cover staff login with hashed and legacy passwords, refusals for status, role and blank
 * input, portal login by name or unique email within the right portal, and plain lookups.
 */
using mellevan.web.shared.constants;
using mellevan.web.shared.models.ClientPortalLogin;
using mellevan.web.shared.models.Login;
using mellevan.web.shared.repository.Managers.Interfaces;
using mellevan.web.shared.repository.Models;
using mellevan.web.shared.services;
using NSubstitute;
using Xunit;

namespace BackEnd.Tests;

public class AccountServiceTests
{
    /// <summary>
    /// NSubstitute gives interface-typed properties automatic substitutes, so WebUsers and
    /// ClientPortals are configured through this one mock.
    /// </summary>
    private readonly IAuthenticationRepositoryManager _repository = Substitute.For<IAuthenticationRepositoryManager>();
    private readonly AccountService _accountService;

    public AccountServiceTests()
    {
        _accountService = new AccountService(_repository, new SecurityService(_repository));
    }

    private WebUser Staff(string username, int webUserRoleID = WebUserRoles.Staff, bool active = true)
    {
        var webUser = new WebUser { Username = username, Password = "plain", Active = active, WebUserRoleID = webUserRoleID };
        _repository.WebUsers.GetByNameAsync(username).Returns(webUser);
        return webUser;
    }

    /// <summary>
    /// Not registered on the mock; each call builds a new object for the test to hand to a lookup.
    /// </summary>
    private static WebUser PortalUser(int clientPortalID)
    {
        // ClientPortalUser carries the portal id that login compares with the portal found by
        // path.
        return new WebUser { Password = "plain", Active = true, WebUserRoleID = WebUserRoles.ClientPortalUser, ClientPortalUserID = 1, ClientPortalUser = new ClientPortalUser { ClientPortalID = clientPortalID } };
    }

    private async Task<bool> StaffLogin(string username, string password)
    {
        return (await _accountService.IsLoginSuccessful(new LoginInputModel { Username = username, Password = password })).isSuccessful;
    }

    private async Task<bool> PortalLogin(string username, string? loginPath)
    {
        return (await _accountService.IsClientPortalLoginSuccessful(new ClientPortalLoginInputModel { Username = username, Password = "plain", LoginPath = loginPath })).isSuccessful;
    }

    [Fact]
    public async Task StaffLoginChecksTheHashThenConvertsALegacyPassword()
    {
        var hashed = Staff("anna");
        // With Password cleared only the salted hash remains, so this user takes the hashed path.
        hashed.Password = null;
        hashed.PWSalt = HashingService.GenerateSalt();
        hashed.PWHash = HashingService.ComputeHash("secret", hashed.PWSalt);
        Assert.True(await StaffLogin("anna", "secret"));
        Assert.False(await StaffLogin("anna", "wrong"));

        // Password stays 'plain' with no hash, the legacy case; the Administrator role shows that
        // role also gets in.
        var legacy = Staff("ben", WebUserRoles.Administrator);
        Assert.True(await StaffLogin("ben", "plain"));
        // A legacy login clears the plain password and stores a new salt with its hash.
        Assert.Null(legacy.Password);
        Assert.Equal(HashingService.ComputeHash("plain", legacy.PWSalt!), legacy.PWHash);
        // The second login goes through the hash; Received(1) shows that only the conversion
        // saved, not any hashed login.
        Assert.True(await StaffLogin("ben", "plain"));
        await _repository.Received(1).SaveAsync();
    }

    [Fact]
    public async Task StaffLoginRefusesInactiveUsersOtherRolesAndEmptyFields()
    {
        // carl is inactive, dora has the portal role, and emil's one-space password counts as
        // empty.
        Staff("carl", active: false);
        Staff("dora", WebUserRoles.ClientPortalUser);
        Staff("emil");

        Assert.False(await StaffLogin("carl", "plain"));
        Assert.False(await StaffLogin("dora", "plain"));
        Assert.False(await StaffLogin("emil", " "));
    }

    [Fact]
    public async Task ClientPortalLoginFindsTheUserByNameOrSoleEmailWithinItsPortal()
    {
        _repository.WebUsers.GetClientPortalUserByNameAsync("eva").Returns(PortalUser(7));
        _repository.WebUsers.GetClientPortalUsersByEmailAsync("eva@mail.test").Returns([PortalUser(7)]);
        // Two users share this email, so it matches no single user.
        _repository.WebUsers.GetClientPortalUsersByEmailAsync("shared@mail.test").Returns([PortalUser(7), PortalUser(7)]);
        _repository.ClientPortals.GetByLoginPathAsync("own").Returns(new ClientPortal { ClientPortalID = 7 });
        _repository.ClientPortals.GetByLoginPathAsync("other").Returns(new ClientPortal { ClientPortalID = 8 });

        Assert.True(await PortalLogin("eva", "own"));
        // A unique email with a null path passes, so no portal check is made without a path.
        Assert.True(await PortalLogin("eva@mail.test", null));
        // Two users on one email are refused instead of one being picked.
        Assert.False(await PortalLogin("shared@mail.test", null));
        // The right user at portal 8's path is refused, since the user belongs to portal 7.
        Assert.False(await PortalLogin("eva", "other"));
    }

    [Fact]
    public async Task LookupsAskTheStores()
    {
        var webUser = new WebUser();
        var clientPortal = new ClientPortal();
        _repository.WebUsers.GetByEmailAsync("eva@mail.test").Returns(webUser);
        // Arg.Any makes every path return the portal, so the null for a blank path below means the
        // service refuses it before asking the store.
        _repository.ClientPortals.GetByLoginPathAsync(Arg.Any<string>()).Returns(clientPortal);
        _repository.ClientPortals.ClientPortalExistsAsync("own").Returns(true);

        Assert.Same(webUser, await _accountService.GetWebuserForExternalLogin("eva@mail.test"));
        Assert.Same(clientPortal, await _accountService.IdentifyClientPortalConfigAsync("own"));
        Assert.Null(await _accountService.IdentifyClientPortalConfigAsync(" "));
        Assert.True(await _accountService.ClientPortalExistsAsync("own"));
    }
}
