/*
 * The five SMTP settings as Key Vault secrets, each with a name and value; any may be null.
 */
using Azure.Security.KeyVault.Secrets;

namespace mellevan.web.shared.models.Azure;

public class AzureKeyVaultSecretsModel
{
    public KeyVaultSecret? SMTPFromAddress { get; set; }
    public KeyVaultSecret? SMTPPassword { get; set; }
    public KeyVaultSecret? SMTPPort { get; set; }
    public KeyVaultSecret? SMTPServer { get; set; }
    public KeyVaultSecret? SMTPUsername { get; set; }
}
