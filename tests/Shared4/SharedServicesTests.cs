using System;
using System.Collections.Generic;
using System.IO;
using VisuNetCC4.Shared.Helper;
using VisuNetCC4.Shared.Services;
using VisuNetServiceContracts;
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

        [Fact]
        public void LicenceStandInRefusesEveryKey()
        {
            const string key = "ABCDE-12345-FGHIJ-67890";

            Assert.False(LicenseInformationService.IsValidLicense(key, new Version(6, 0)));
            Assert.Equal(LicenseInfoEnum.None, LicenseInformationService.GetLicenseInformation(key, new Version(6, 0)));
        }

        [Fact]
        public void LogServiceDropsLinesBelowItsLevel()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var log = new LogService { LogFolder = folder, Level = 2 };

            log.Info(this, "info line");
            log.Warn(this, "warn line");

            string text = File.ReadAllText(Path.Combine(folder, "VisuNetCC.log"));
            Directory.Delete(folder, true);
            Assert.DoesNotContain("info line", text);
            Assert.Contains("warn line", text);
        }
    }
}
