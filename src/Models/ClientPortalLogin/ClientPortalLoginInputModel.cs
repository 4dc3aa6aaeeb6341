/*
 * Client-portal login input: name or email, password and portal path.
 */
namespace mellevan.web.shared.models.ClientPortalLogin;

public class ClientPortalLoginInputModel
{
    public string? Username { get; set; }
    public string? Password { get; set; }
    public string? LoginPath { get; set; }
}
