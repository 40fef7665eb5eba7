using System;
using System.Text;
using RMShell.FactoryReset.Shared.Services;

namespace VisuNetCC4.Shared.Services
{
    /// <summary>
    /// Hashes passwords with the factory reset password hasher and the program's fixed salt, as
    /// upper-case hex. Callers compare hashes of the same password for equality (the empty
    /// password's hash marks "no password"), so a password always gives the same hash.
    /// </summary>
    public class PasswordHashingService
    {
        private static readonly string ProgramSalt = Convert.ToBase64String(Encoding.ASCII.GetBytes("VisuNetCC4.Salt!"));

        public static string HashPassword(string password)
        {
            byte[] hash = Convert.FromBase64String(FactoryResetPasswordService.HashPassword(password ?? string.Empty, ProgramSalt));
            return BitConverter.ToString(hash).Replace("-", string.Empty);
        }

        public static PasswordVerificationResult VerifyHashedPassword(string hashedPassword, string password)
        {
            return string.Equals(HashPassword(password), hashedPassword, StringComparison.OrdinalIgnoreCase)
                ? PasswordVerificationResult.Success
                : PasswordVerificationResult.Failed;
        }
    }
}
