/*
 * Names key vaults; None is the default zero value.
 */
namespace mellevan.web.shared.enumerations;

public enum AzureKeyVaults
{
    None,
    SmtpKeyVault
}
