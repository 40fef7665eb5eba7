using System;
using System.Collections.Generic;
using VisuNetCC4.Shared.Helper;
using VisuNetCC4.Shared.Services;
using Xunit;

namespace VisuNetCC.Tests.Shared4
{
    public class SharedServicesTests
    {
        [Fact]
        public void AesEncryptionRoundTrips()
        {
            byte[] encrypted = AesEncryption.EncryptStringToBytes("desktop sharing");

            Assert.Equal("desktop sharing", AesEncryption.DecryptStringFromBytes(encrypted));
            Assert.Equal(string.Empty, AesEncryption.DecryptStringFromBytes(new byte[0]));
        }

        [Fact]
        public void WddxRoundTrips()
        {
            var values = new Dictionary<string, string> { ["Color"] = "dark <&> \"x\"", ["Line"] = "3" };

            Assert.Equal(values, WddxHelpers.GetDictionaryFromString(WddxHelpers.GetStringFromDictionary(values)));
        }
    }
}
