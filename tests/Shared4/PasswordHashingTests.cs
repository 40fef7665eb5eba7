/*
 * Checks that hashing the same password twice gives the same string and a different one from the
 * empty password, and that verification fails for a stored hash with its last character changed
 * and for an empty stored hash.
 */
using VisuNetCC4.Shared.Services;
using Xunit;

namespace VisuNetCC.Tests.Shared4
{
    public class PasswordHashingTests
    {
        [Fact]
        public void SamePasswordGivesSameHash()
        {
            // Callers compare hashes (e.g. the empty password's hash marks "no password").
            Assert.Equal(PasswordHashingService.HashPassword("secret"), PasswordHashingService.HashPassword("secret"));
            Assert.NotEqual(PasswordHashingService.HashPassword("secret"), PasswordHashingService.HashPassword(string.Empty));
        }

        [Fact]
        public void TamperedOrEmptyHashFails()
        {
            string hash = PasswordHashingService.HashPassword("secret");
            // The last character is swapped between '0' and '1', and any other character becomes
            // '0', so the tampered hash always differs from the real one in exactly one position.
            string tampered = hash.Substring(0, hash.Length - 1) + (hash[hash.Length - 1] == '0' ? '1' : '0');

            Assert.Equal(PasswordVerificationResult.Failed, PasswordHashingService.VerifyHashedPassword(tampered, "secret"));
            Assert.Equal(PasswordVerificationResult.Failed, PasswordHashingService.VerifyHashedPassword(string.Empty, string.Empty));
        }
    }
}
