using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace VisuNetCC4.Shared.Helper
{
    /// <summary>
    /// Reversible AES encryption of stored passwords with the program's fixed key. The bytes are
    /// a fresh IV followed by the cipher text. No bytes (an empty stored value) give no text.
    /// </summary>
    public static class AesEncryption
    {
        private static readonly byte[] Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("VisuNetCC4.Shared.AesEncryption"));

        public static byte[] EncryptStringToBytes(string plainText)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                aes.GenerateIV();
                using (var stream = new MemoryStream())
                {
                    stream.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
                        crypto.Write(plain, 0, plain.Length);
                    }

                    return stream.ToArray();
                }
            }
        }

        public static string DecryptStringFromBytes(byte[] cipherText)
        {
            if (cipherText == null || cipherText.Length == 0)
            {
                return string.Empty;
            }

            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                byte[] iv = new byte[aes.BlockSize / 8];
                Buffer.BlockCopy(cipherText, 0, iv, 0, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(cipherText, iv.Length, cipherText.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }
    }
}
