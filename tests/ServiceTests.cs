/*
 * Tests the smaller services, each built by hand with real or substituted dependencies. The key
 * vault cases turn on the host environment's name, the cache runs on a real MemoryCache, and the
 * current user comes from a hand-made HttpContext with a mocked permission store.
 */
using System.Security.Claims;
using mellevan.web.shared.models.Settings;
using mellevan.web.shared.repository.Models;
using mellevan.web.shared.services;
using mellevan.web.shared.services.Interfaces;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using NSubstitute;
using Xunit;

namespace BackEnd.Tests;

public class ServiceTests
{
    /// <summary>
    /// The substituted environment has only its name configured.
    /// </summary>
    private static AzureKeyVaultService KeyVaultService(string environmentName, AzureKeyVaultSettingsModel settings)
    {
#pragma warning disable CS0618
        // The service takes the obsolete IHostingEnvironment, so warning CS0618 is switched off
        // around this line.
        var hostEnvironment = Substitute.For<IHostingEnvironment>();
#pragma warning restore CS0618
        hostEnvironment.EnvironmentName.Returns(environmentName);
        return new AzureKeyVaultService(Options.Create(settings), hostEnvironment, NullLogger<AzureKeyVaultService>.Instance);
    }

    [Fact]
    public async Task SmtpSettingsComeFromConfigurationOutsideDevelopment()
    {
        var settings = new AzureKeyVaultSettingsModel { SMTPFromAddress = "from@mail.test", SMTPPassword = "pw", SMTPPort = "587", SMTPServer = "smtp.mail.test", SMTPUsername = "mailer" };
        var secrets = await KeyVaultService(Environments.Production, settings).GetSMTPKeyVaultSecretsAsync();

        // Outside Development each secret is named after its setting and holds the configured
        // value, in the order listed.
        Assert.Equal(
            ["SMTPFromAddress=from@mail.test", "SMTPPassword=pw", "SMTPPort=587", "SMTPServer=smtp.mail.test", "SMTPUsername=mailer"],
            new[] { secrets!.SMTPFromAddress, secrets.SMTPPassword, secrets.SMTPPort, secrets.SMTPServer, secrets.SMTPUsername }.Select(secret => $"{secret!.Name}={secret.Value}"));
        // In Development the same settings give null.
        Assert.Null(await KeyVaultService(Environments.Development, settings).GetSMTPKeyVaultSecretsAsync());
    }

    [Fact]
    public void CacheAddsGetsAndRemovesItems()
    {
        var cacheService = new CacheService(new MemoryCache(new MemoryCacheOptions()));
        // Fills like string.Format: {0} takes 42 and {1} takes 'nl'.
        var key = cacheService.GetItemKey("user-{0}-{1}", 42, "nl");

        Assert.Equal("user-42-nl", key);
        // AddItem hands back the value it stored.
        Assert.Equal("value", cacheService.AddItem(key, "value"));
        Assert.Equal("value", cacheService.GetItem<string>(key));
        // Reading with the wrong type gives null instead of throwing.
        Assert.Null(cacheService.GetItem<WebUser>(key));
        cacheService.RemoveItem(key);
        Assert.Null(cacheService.GetItem<string>(key));
    }

    [Fact]
    public void ObjectsAreTheSameWhenTheirJsonIs()
    {
        var comparisonService = new ComparisonService();

        // Separate instances with equal content count as the same.
        Assert.True(comparisonService.ObjectsAreTheSame(new WebUser { Username = "anna" }, new WebUser { Username = "anna" }));
        Assert.False(comparisonService.ObjectsAreTheSame(new WebUser { Username = "anna" }, new WebUser { Username = "ben" }));
    }

    [Fact]
    public async Task CurrentUserComesFromTheRequestClaims()
    {
        var userId = Guid.NewGuid();
        var user = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, userId.ToString()), new Claim("culture", "nl-NL")]));
        var userClaimsService = Substitute.For<IUserClaimsService>();
        userClaimsService.GetUserPermissionsAsync(userId).Returns(["Users.Edit"]);
        // The accessor is given the context directly, with no request pipeline.
        var currentUserService = new CurrentUserService(new HttpContextAccessor { HttpContext = new DefaultHttpContext { User = user } }, userClaimsService);

        Assert.Equal(userId, currentUserService.GetCurrentUserId());
        Assert.Equal("nl-NL", currentUserService.GetCurrentUserCulture());
        Assert.True(await currentUserService.CurrentUserHasPermission("Users.Edit"));
        Assert.False(await currentUserService.CurrentUserHasPermission("Users.Delete"));
        // With no NameIdentifier claim the id falls back to Guid.Empty instead of throwing.
        Assert.Equal(Guid.Empty, new CurrentUserService(new HttpContextAccessor { HttpContext = new DefaultHttpContext() }, userClaimsService).GetCurrentUserId());
    }

    [Fact]
    public async Task TruncateSecondsRoundsDownToTheMinute()
    {
        // 10:15:42.700 becomes 10:15:00, so the seconds and the milliseconds both go.
        var truncated = await new DateService().TruncateSecondsAsync(new DateTime(2026, 12, 13, 10, 15, 42, 700, DateTimeKind.Utc));

        // DateTime equality ignores Kind, so the Utc result matches this unspecified value.
        Assert.Equal(new DateTime(2026, 12, 13, 10, 15, 0), truncated);
    }
}
