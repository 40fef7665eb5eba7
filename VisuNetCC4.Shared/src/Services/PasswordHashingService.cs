using System;
using System.Security.Cryptography;
using System.Text;

namespace VisuNetCC4.Shared.Services
{
    /// <summary>
    /// Hashes passwords with PBKDF2 (HMAC-SHA256). The hash is upper-case hex of the salt followed
    /// by the derived key. Callers compare hashes of the same password for equality (the empty
    /// password's hash marks "no password"), so the salt is the program's fixed salt; a hash is
    /// verified with the salt it carries.
    /// </summary>
    public class PasswordHashingService
    {
        private const int SaltSize = 16;
        private const int KeySize = 32;
        private const int Iterations = 10000;

        private static readonly byte[] ProgramSalt = Encoding.ASCII.GetBytes("VisuNetCC4.Salt!");

        public static string HashPassword(string password)
        {
            return ToHex(ProgramSalt) + ToHex(DeriveKey(password, ProgramSalt));
        }

        public static PasswordVerificationResult VerifyHashedPassword(string hashedPassword, string password)
        {
            byte[] stored = FromHex(hashedPassword);
            if (stored == null || stored.Length != SaltSize + KeySize)
            {
                return PasswordVerificationResult.Failed;
            }

            byte[] salt = new byte[SaltSize];
            Buffer.BlockCopy(stored, 0, salt, 0, SaltSize);
            byte[] key = DeriveKey(password, salt);

            // Every byte is compared, so the time taken does not tell where a mismatch lies.
            int difference = 0;
            for (int i = 0; i < KeySize; i++)
            {
                difference |= stored[SaltSize + i] ^ key[i];
            }

            return difference == 0 ? PasswordVerificationResult.Success : PasswordVerificationResult.Failed;
        }

        private static byte[] DeriveKey(string password, byte[] salt)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password ?? string.Empty, salt, Iterations, HashAlgorithmName.SHA256))
            {
                return pbkdf2.GetBytes(KeySize);
            }
        }

        private static string ToHex(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", string.Empty);
        }

        private static byte[] FromHex(string hex)
        {
            if (string.IsNullOrEmpty(hex) || hex.Length % 2 != 0)
            {
                return null;
            }

            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                if (!byte.TryParse(hex.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber, null, out bytes[i]))
                {
                    return null;
                }
            }

            return bytes;
        }
    }
}
