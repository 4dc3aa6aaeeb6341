namespace mellevan.web.shared.constants;

/// <summary>
/// The role ids that WebUser.WebUserRoleID holds, and which of them may use each front end.
/// </summary>
public static class WebUserRoles
{
    public const int Administrator = 1;
    public const int Staff = 2;
    public const int ClientPortalUser = 3;

    public static readonly int[] CanAccessWebClient = [Administrator, Staff];
    public static readonly int[] CanAccessClientPortal = [ClientPortalUser];
}
