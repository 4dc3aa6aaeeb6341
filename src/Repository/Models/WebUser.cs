/*
 * A web user's contact, password data, status, role and optional portal link; the tests treat
 * Password as a legacy plain value that login replaces with PWHash and PWSalt.
 */
namespace mellevan.web.shared.repository.Models;

public class WebUser
{
    public string? Username { get; set; }
    public string? Email { get; set; }
    public string? Password { get; set; }
    public string? PWHash { get; set; }
    public string? PWSalt { get; set; }
    public bool? Active { get; set; }
    public int WebUserRoleID { get; set; }
    public int? ClientPortalUserID { get; set; }
    public ClientPortalUser? ClientPortalUser { get; set; }
}
