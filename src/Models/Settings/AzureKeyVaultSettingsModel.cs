/*
 * The AzureKeyVault section: the SMTP vault's address plus SMTP values that, per the tests, serve
 * directly outside Development.
 */
namespace mellevan.web.shared.models.Settings;

public class AzureKeyVaultSettingsModel
{
    public string? SMTPFromAddress { get; set; }
    public string? SMTPPassword { get; set; }
    public string? SMTPPort { get; set; }
    public string? SMTPServer { get; set; }
    public string? SMTPUsername { get; set; }
    public string? SmtpKeyVaultUri { get; set; }
}
