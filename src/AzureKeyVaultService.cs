/*
 * Builds a model of five SMTP settings as Key Vault secrets. Outside the Development environment
 * each secret is built from the bound settings and named after its model property; in Development
 * a SecretClient for the SMTP vault fetches each secret by that property name. Creating the client
 * resolves the vault URI from settings and authenticates with DefaultAzureCredential. Any failure
 * in either path is written to the console and the method returns null, so callers must handle a
 * missing model.
 */
using Azure.Identity;
using Azure.Security.KeyVault.Secrets;
using mellevan.web.shared.enumerations;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using mellevan.web.shared.models.Azure;
using mellevan.web.shared.models.Settings;
using mellevan.web.shared.services.interfaces;

namespace mellevan.web.shared.services;

public class AzureKeyVaultService : IAzureKeyVaultService
{
    private readonly IOptions<AzureKeyVaultSettingsModel> _azureKeyVaultSettingsModel;
    private readonly IHostingEnvironment _hostEnvironment;
    private readonly ILogger<AzureKeyVaultService> _logger;

    public AzureKeyVaultService(IOptions<AzureKeyVaultSettingsModel> azureKeyVaultSettingsModel, IHostingEnvironment hostEnvironment, ILogger<AzureKeyVaultService> logger)
    {
        _azureKeyVaultSettingsModel = azureKeyVaultSettingsModel;
        _hostEnvironment = hostEnvironment;
        _logger = logger;
    }

    #region Public Methods
    public async Task<AzureKeyVaultSecretsModel?> GetSMTPKeyVaultSecretsAsync()
    {
        try
        {
            // The check is on IsDevelopment: non-development hosts use the configured values
            // directly and never contact Key Vault.
            if (!_hostEnvironment.IsDevelopment())
            {
                return new AzureKeyVaultSecretsModel
                {
                    SMTPFromAddress = new KeyVaultSecret(nameof(AzureKeyVaultSecretsModel.SMTPFromAddress), _azureKeyVaultSettingsModel.Value.SMTPFromAddress),
                    SMTPPassword = new KeyVaultSecret(nameof(AzureKeyVaultSecretsModel.SMTPPassword), _azureKeyVaultSettingsModel.Value.SMTPPassword),
                    SMTPPort = new KeyVaultSecret(nameof(AzureKeyVaultSecretsModel.SMTPPort), _azureKeyVaultSettingsModel.Value.SMTPPort),
                    SMTPServer = new KeyVaultSecret(nameof(AzureKeyVaultSecretsModel.SMTPServer), _azureKeyVaultSettingsModel.Value.SMTPServer),
                    SMTPUsername = new KeyVaultSecret(nameof(AzureKeyVaultSecretsModel.SMTPUsername), _azureKeyVaultSettingsModel.Value.SMTPUsername)
                };
            }

            // A missing or blank vault URI throws here and ends in the catch below, giving null.
            var secretClient = await CreateAzureKeyVaultSecretClient(AzureKeyVaults.SmtpKeyVault);
            
            return new AzureKeyVaultSecretsModel
            {
                SMTPFromAddress = await secretClient.GetSecretAsync(nameof(AzureKeyVaultSecretsModel.SMTPFromAddress)),
                SMTPPassword = await secretClient.GetSecretAsync(nameof(AzureKeyVaultSecretsModel.SMTPPassword)),
                SMTPPort = await secretClient.GetSecretAsync(nameof(AzureKeyVaultSecretsModel.SMTPPort)),
                SMTPServer = await secretClient.GetSecretAsync(nameof(AzureKeyVaultSecretsModel.SMTPServer)),
                SMTPUsername = await secretClient.GetSecretAsync(nameof(AzureKeyVaultSecretsModel.SMTPUsername))
            };
        }
        catch (Exception exception)
        {
            Console.WriteLine($"{nameof(GetSMTPKeyVaultSecretsAsync)} > Failed to get SMTP secrets. {exception.Message}");
        }

        return null;
    }
    #endregion

    #region Private Methods
    private async Task<SecretClient> CreateAzureKeyVaultSecretClient(AzureKeyVaults azureKeyVault)
    {
        try
        {
            // Errors such as a malformed URI are logged with the exception and rethrown, so the
            // caller's catch still turns them into null.
            return new SecretClient(new Uri(GetKeyVaultUri(azureKeyVault)), new DefaultAzureCredential());
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "There was an error creating the Azure KeyVault SecretClient");
            throw;
        }
    }

    private string GetKeyVaultUri(AzureKeyVaults azureKeyVault)
    {
        // None is rejected before the switch; SmtpKeyVault is the only vault mapped, so any other
        // value throws in the default arm.
        if (azureKeyVault == AzureKeyVaults.None)
        {
            throw new ArgumentException($"{nameof(azureKeyVault)} cannot be null when attempting to access an Azure KeyVault.");
        }

        string? keyVaultUri = azureKeyVault switch
        {
            AzureKeyVaults.SmtpKeyVault => _azureKeyVaultSettingsModel.Value.SmtpKeyVaultUri,
            _ => throw new ArgumentException("keyVaultUri cannot be identified.")
        };
        
        // A mapped vault with a blank configured URI throws NullReferenceException rather than
        // reaching the Uri constructor.
        if (string.IsNullOrWhiteSpace(keyVaultUri))
        {
            throw new NullReferenceException("keyVaultUri cannot be null.");
        }
        
        return keyVaultUri;
    }
    #endregion
}
