// Does a web app's part: creates the services, hands in their dependencies and runs each job once on
// the configured input (appsettings.json; the command line overrides any value).
using System.Security.Claims;
using mellevan.web.shared.models.ClientPortalLogin;
using mellevan.web.shared.models.Login;
using mellevan.web.shared.models.Settings;
using mellevan.web.shared.repository.Managers.Interfaces;
using mellevan.web.shared.services;
using mellevan.web.shared.services.interfaces;
using mellevan.web.shared.services.Interfaces;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

// ContentRootPath is the output folder, so appsettings.json beside the executable loads whatever
// the working directory is.
var builder = Host.CreateApplicationBuilder(new HostApplicationBuilderSettings { Args = args, ContentRootPath = AppContext.BaseDirectory });
var configuration = builder.Configuration;
// CacheService is built on a memory cache and CurrentUserService on the HTTP context accessor, as
// the tests construct them, so both must be registered.
builder.Services.AddMemoryCache();
builder.Services.AddHttpContextAccessor();
// AzureKeyVaultService receives this section as options; the tests show these values returned
// directly as SMTP secrets outside Development.
builder.Services.Configure<AzureKeyVaultSettingsModel>(configuration.GetSection("AzureKeyVault"));
// Registered as single instances, so one set of in-memory lists backs every resolution.
builder.Services.AddSingleton<IAuthenticationRepositoryManager>(new InMemoryAuthenticationRepositoryManager(configuration));
builder.Services.AddSingleton<IUserClaimsService>(new InMemoryUserClaimsService(configuration));
// Scoped services are resolved from the one scope below, so each is created once for the whole
// run.
builder.Services.AddScoped<AccountService>();
builder.Services.AddScoped<ISecurityService, SecurityService>();
builder.Services.AddScoped<IAzureKeyVaultService, AzureKeyVaultService>();
builder.Services.AddScoped<ICacheService, CacheService>();
builder.Services.AddScoped<IComparisonService, ComparisonService>();
builder.Services.AddScoped<ICurrentUserService, CurrentUserService>();
builder.Services.AddScoped<IDateService, DateService>();
// The using declarations dispose the host and scope, and the scoped services with them, at the end
// of the program.
using var host = builder.Build();
using var scope = host.Services.CreateScope();
var services = scope.ServiceProvider;

// The request's user, as the app's authentication would set it.
services.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext
{
    User = new ClaimsPrincipal(new ClaimsIdentity([
        new Claim(ClaimTypes.NameIdentifier, configuration["CurrentUser:Id"]!),
        new Claim("culture", configuration["CurrentUser:Culture"]!)]))
};

// Staff login runs first and, per the tests, turns a legacy plain password into a salt and hash on
// the shared user object.
var accountService = services.GetRequiredService<AccountService>();
// Get returns null when the Login section is missing; the ! only silences the warning.
var staffLogin = await accountService.IsLoginSuccessful(configuration.GetSection("Login").Get<LoginInputModel>()!);
// True only when PWHash is set and Password is cleared, the state the tests expect after a legacy
// login.
Console.WriteLine($"Staff login: {(staffLogin.isSuccessful ? $"passed as {staffLogin.webUser!.Username}, stored as a salted hash: {staffLogin.webUser.PWHash != null && staffLogin.webUser.Password == null}" : "refused")}");
var clientPortalLoginInput = configuration.GetSection("ClientPortalLogin").Get<ClientPortalLoginInputModel>()!;
// This one input drives the portal login and both portal lookups below.
var clientPortalLogin = await accountService.IsClientPortalLoginSuccessful(clientPortalLoginInput);
Console.WriteLine($"Client-portal login at '{clientPortalLoginInput.LoginPath}': {(clientPortalLogin.isSuccessful ? $"passed as {clientPortalLogin.webUser!.Username}" : "refused")}");
// Looks a user up by email alone, with no password check; null prints as no user.
var externalUser = await accountService.GetWebuserForExternalLogin(configuration["ExternalLoginEmail"]!);
Console.WriteLine($"External login by {configuration["ExternalLoginEmail"]}: {externalUser?.Username ?? "no user"}");
// Looking up the same LoginPath shows whether a refused portal login met a missing portal.
var clientPortal = await accountService.IdentifyClientPortalConfigAsync(clientPortalLoginInput.LoginPath);
Console.WriteLine($"Client portal '{clientPortalLoginInput.LoginPath}': {clientPortal?.ClientPortalID.ToString() ?? "none"}, exists: {await accountService.ClientPortalExistsAsync(clientPortalLoginInput.LoginPath)}");

// In Development, per the tests, this returns null and none is printed.
var smtp = await services.GetRequiredService<IAzureKeyVaultService>().GetSMTPKeyVaultSecretsAsync();
Console.WriteLine($"SMTP settings: {(smtp == null ? "none" : $"{smtp.SMTPUsername?.Value} at {smtp.SMTPServer?.Value}:{smtp.SMTPPort?.Value}, from {smtp.SMTPFromAddress?.Value}")}");

var cacheService = services.GetRequiredService<ICacheService>();
// Placeholders fill like string.Format, so {0} becomes the configured user id.
var cacheKey = cacheService.GetItemKey("culture-{0}", configuration["CurrentUser:Id"]!);
cacheService.AddItem(cacheKey, configuration["CurrentUser:Culture"]!);
// Read between add and remove, so the output shows the stored culture and then nothing.
var cached = cacheService.GetItem<string>(cacheKey);
cacheService.RemoveItem(cacheKey);
Console.WriteLine($"Cache: '{cacheKey}' held {cached}, after removal {cacheService.GetItem<string>(cacheKey) ?? "nothing"}");

// Per the tests the comparison is by JSON content, so equal but separate user objects also count
// as the same.
Console.WriteLine($"Staff-login user and external-login user are the same: {services.GetRequiredService<IComparisonService>().ObjectsAreTheSame(staffLogin.webUser!, externalUser!)}");

var currentUserService = services.GetRequiredService<ICurrentUserService>();
// Id and culture come from the claims set on the HttpContext above; the permission check goes
// through InMemoryUserClaimsService for that id.
Console.WriteLine($"Current user: {currentUserService.GetCurrentUserId()}, culture {currentUserService.GetCurrentUserCulture()}, has {configuration["CurrentUser:Permission"]}: {await currentUserService.CurrentUserHasPermission(configuration["CurrentUser:Permission"]!)}");

var now = DateTime.Now;
// O prints round-trip format, so the cut seconds and fraction are visible beside the original.
Console.WriteLine($"Date: {now:O} truncated to {await services.GetRequiredService<IDateService>().TruncateSecondsAsync(now):O}");
