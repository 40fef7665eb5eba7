using System;
using System.Security.Cryptography;

namespace RMShell.FactoryReset.Shared.Services
{
    /// <summary>
    /// Hashes the factory reset password. Only salt and hash are stored in the device settings,
    /// the plain password never.
    /// </summary>
    public class FactoryResetPasswordService
    {
        private const int SALT_SIZE = 16;
        private const int HASH_SIZE = 32;
        private const int ITERATIONS = 10000;

        /// <summary>
        /// A new random salt, Base64 encoded.
        /// </summary>
        public static string GenerateSalt()
        {
            var salt = new byte[SALT_SIZE];
            using (var random = new RNGCryptoServiceProvider())
            {
                random.GetBytes(salt);
            }

            return Convert.ToBase64String(salt);
        }

        /// <summary>
        /// PBKDF2 of the password with the Base64 salt from GenerateSalt, Base64 encoded. The same
        /// password and salt always give the same hash.
        /// </summary>
        public static string HashPassword(string password, string salt)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, Convert.FromBase64String(salt), ITERATIONS))
            {
                return Convert.ToBase64String(pbkdf2.GetBytes(HASH_SIZE));
            }
        }
    }
}
