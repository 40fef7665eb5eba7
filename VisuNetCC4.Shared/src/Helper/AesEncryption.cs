using System;
using RMShell.FactoryReset.Shared.Services;

namespace VisuNetCC4.Shared.Helper
{
    /// <summary>
    /// Reversible AES encryption of stored passwords by the shared encryption service's scheme (a
    /// fresh IV followed by the cipher text), as bytes. No bytes (an empty stored value) give no text.
    /// </summary>
    public static class AesEncryption
    {
        public static byte[] EncryptStringToBytes(string plainText)
        {
            return Convert.FromBase64String(EncryptionService.Encrypt110(plainText ?? string.Empty));
        }

        public static string DecryptStringFromBytes(byte[] cipherText)
        {
            if (cipherText == null || cipherText.Length == 0)
            {
                return string.Empty;
            }

            return EncryptionService.Decrypt110(Convert.ToBase64String(cipherText));
        }
    }
}
