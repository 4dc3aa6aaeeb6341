/*
 * A client portal: its id and the path that selects it.
 */
namespace mellevan.web.shared.repository.Models;

public class ClientPortal
{
    public int ClientPortalID { get; set; }
    public string? LoginPath { get; set; }
}
