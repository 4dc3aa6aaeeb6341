/*
 * Staff login input: the user name and password as entered.
 */
namespace mellevan.web.shared.models.Login;

public class LoginInputModel
{
    public string? Username { get; set; }
    public string? Password { get; set; }
}
