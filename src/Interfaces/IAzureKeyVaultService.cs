/*
 * Contract for reading SMTP settings, null when none are returned.
 */
using mellevan.web.shared.models.Azure;

namespace mellevan.web.shared.services.interfaces;

public interface IAzureKeyVaultService
{
    Task<AzureKeyVaultSecretsModel?> GetSMTPKeyVaultSecretsAsync();
}
