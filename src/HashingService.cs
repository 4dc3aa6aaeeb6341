using System.Security.Cryptography;
using System.Text;

namespace mellevan.web.shared.services;

public static class HashingService
{
    private const int Iterations = 100_000;

    /// <summary>
    /// PBKDF2 with SHA-256 of the password over the salt's UTF-8 bytes, as base64 text.
    /// </summary>
    public static string ComputeHash(string password, string salt)
    {
        return Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(salt), Iterations, HashAlgorithmName.SHA256, 32));
    }

    public static string GenerateSalt()
    {
        return Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
    }
}
