/*
 * Links a web user to a client portal, whose id may be null.
 */
namespace mellevan.web.shared.repository.Models;

public class ClientPortalUser
{
    public int ClientPortalUserID { get; set; }
    public int? ClientPortalID { get; set; }
}
