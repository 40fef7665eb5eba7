/*
 * Turns the share password into its stored text and back for the two script schemes. Encrypt100
 * and Decrypt100 are only a UTF-8 and Base64 round trip. Encrypt110 and Decrypt110 use AES with a
 * key that CreateAes derives from the fixed phrase and salt, so every call gets the same key. The
 * two 110 methods work only as a pair, because the IV travels inside the text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace RMShell.FactoryReset.Shared.Services
{
    /// <summary>
    /// The schemes the auto run script versions keep the network share password in: 1.0.0 holds it
    /// Base64 encoded, 1.1.0 AES encrypted (random IV in front of the cipher text, Base64 encoded).
    /// </summary>
    public static class EncryptionService
    {
        /// <summary>
        /// Changing the phrase or the salt makes every stored 1.1.0 password undecryptable.
        /// </summary>
        private const string KEY_PHRASE = "RMShell.FactoryReset.Shared.AutoRunScript";
        private static readonly byte[] KEY_SALT = Encoding.UTF8.GetBytes("AutoRunScript110");

        public static string Encrypt100(string plainText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
        }

        public static string Decrypt100(string cipherText)
        {
            // Text that is not valid Base64 throws a FormatException here.
            return Encoding.UTF8.GetString(Convert.FromBase64String(cipherText));
        }

        public static string Encrypt110(string plainText)
        {
            using (var aes = CreateAes())
            {
                // A new IV on each call means the same password encrypts to different text every
                // time.
                aes.GenerateIV();
                using (var stream = new MemoryStream())
                {
                    stream.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var bytes = Encoding.UTF8.GetBytes(plainText);
                        crypto.Write(bytes, 0, bytes.Length);
                    }

                    // Read only after the CryptoStream is disposed, because disposing it writes
                    // the final padded block into the stream.
                    return Convert.ToBase64String(stream.ToArray());
                }
            }
        }

        public static string Decrypt110(string cipherText)
        {
            var bytes = Convert.FromBase64String(cipherText);
            using (var aes = CreateAes())
            {
                // The AES block size of 128 bits gives a 16-byte IV, read from the front of the
                // decoded bytes.
                var iv = new byte[aes.BlockSize / 8];
                if (bytes.Length < iv.Length)
                {
                    throw new CryptographicException("The cipher text is shorter than its IV.");
                }

                Array.Copy(bytes, iv, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    // Decrypts only the bytes after the IV.
                    var plain = decryptor.TransformFinalBlock(bytes, iv.Length, bytes.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static Aes CreateAes()
        {
            var aes = Aes.Create();
            // 1000 iterations. Taking 32 bytes gives a 256-bit AES key.
            using (var keyDerivation = new Rfc2898DeriveBytes(KEY_PHRASE, KEY_SALT, 1000))
            {
                aes.Key = keyDerivation.GetBytes(32);
            }

            return aes;
        }
    }
}
