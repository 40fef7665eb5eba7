/*
 * These tests check that AutoRunScriptConverter moves a version-1 auto-run script between script
 * versions 1.0.0 and 1.1.0. The share password must be decrypted with the source version's scheme
 * and encrypted with the target's, and the converter must return a new object while leaving its
 * input unchanged. Every input comes from the Script helper, and several tests check both the
 * result and the original after one conversion. Other tests cover rejected version strings, a null
 * script, and a round trip through the V2 model.
 */
using RMShell.FactoryReset.Shared;
using RMShell.FactoryReset.Shared.Converter.AutoRunScript;
using RMShell.FactoryReset.Shared.Exceptions;
using RMShell.FactoryReset.Shared.Models;
using RMShell.FactoryReset.Shared.Models.AutoRunScriptV2;
using RMShell.FactoryReset.Shared.Services;
using Xunit;
using AutoRunScriptV1 = RMShell.FactoryReset.Shared.Models.AutoRunScript.AutoRunScript;

namespace VisuNetCC.Tests.FactoryReset
{
    public class AutoRunScriptConverterTests
    {
        /// <summary>
        /// The Windows password is fixed to "admin" and the share password is supplied by the
        /// caller, so each test can tell which fields a conversion keeps, clears or re-encrypts.
        /// </summary>
        private static AutoRunScriptV1 Script(string version, string sharePassword) => new AutoRunScriptV1
        {
            Version = version,
            WindowsPassword = "admin",
            NetworkShareParameters = new NetworkShareParameters { Path = @"\\server\images", Username = "user", Password = sharePassword }
        };

        [Fact]
        public void Upgrade_100_To_110_ReEncryptsSharePasswordAndClearsWindowsPassword()
        {
            // The password is encrypted with the 1.0.0 scheme, so decrypting the result with
            // Decrypt110 only returns "secret" if the converter re-encrypted it.
            var script = Script("1.0.0", EncryptionService.Encrypt100("secret"));

            var result = new AutoRunScriptConverter().ConvertToVersion("1.1.0", script);

            Assert.Equal("1.1.0", result.Version);
            Assert.Equal("secret", EncryptionService.Decrypt110(result.NetworkShareParameters.Password));
            Assert.Equal(string.Empty, result.WindowsPassword);
            // Checking the original's Version and WindowsPassword proves the conversion did not
            // change its input.
            Assert.Equal("1.0.0", script.Version);
            Assert.Equal("admin", script.WindowsPassword);
        }

        [Fact]
        public void Downgrade_110_To_100_ReEncryptsSharePassword()
        {
            var script = Script("1.1.0", EncryptionService.Encrypt110("secret"));

            var result = new AutoRunScriptConverter().ConvertToVersion("1.0.0", script);

            Assert.Equal("1.0.0", result.Version);
            Assert.Equal("secret", EncryptionService.Decrypt100(result.NetworkShareParameters.Password));
        }

        [Fact]
        public void SameVersion_GivesUnchangedCopy()
        {
            // "encrypted" is never decrypted, because a same-version conversion is expected to
            // copy the password as it is.
            var script = Script("1.1.0", "encrypted");

            var result = new AutoRunScriptConverter().ConvertToVersion("1.1.0", script);

            Assert.NotSame(script, result);
            // The nested share parameters must also be a separate object, so later edits to the
            // copy cannot reach the input.
            Assert.NotSame(script.NetworkShareParameters, result.NetworkShareParameters);
            Assert.Equal("encrypted", result.NetworkShareParameters.Password);
            Assert.Equal("admin", result.WindowsPassword);
        }

        /// <summary>
        /// The cases are an empty target, a non-numeric target and a null script version, and each
        /// must raise the same invalid-version exception.
        /// </summary>
        [Theory]
        [InlineData("", "1.0.0")]
        [InlineData("x.y", "1.0.0")]
        [InlineData("1.0.0", null)]
        public void InvalidVersions_Throw(string target, string scriptVersion)
        {
            Assert.Throws<AutoRunScriptConverterInvalidVersionException>(
                () => new AutoRunScriptConverter().ConvertToVersion(target, Script(scriptVersion, "")));
        }

        [Fact]
        public void NullScript_Throws()
        {
            Assert.Throws<AutoRunScriptConverterNullException>(() => new AutoRunScriptConverter().ConvertToVersion("1.0.0", null));
        }

        [Fact]
        public void V1_To_V2_TakesDefaultAutoLoginUserAndKeepsVersion()
        {
            var script = Script("1.1.0", "pw");
            // Both an address and Dhcp set to true are given, so the round trip can be checked for
            // each field.
            script.NetworkInterfaceDatas = new[] { new NetworkInterfaceData { IpAddress = "10.0.0.5", Dhcp = true } };

            var v2 = AutoRunScriptV2.ConvertAutoRunScriptToAutoRunScriptV2(script);
            var back = AutoRunScriptV2.ConvertAutoRunScriptV2ToAutoRunScript(v2);

            Assert.Equal("1.1.0", v2.Version);
            // A V1 script has no auto-login fields, so the V2 copy is expected to take the default
            // user and an empty domain.
            Assert.Equal(FactoryResetSharedConstants.DEFAULT_AUTO_LOGIN_USER, v2.AutoLoginWindowsUserName);
            Assert.Equal(string.Empty, v2.AutoLoginWindowsDomain);
            Assert.Equal("10.0.0.5", back.NetworkInterfaceDatas[0].IpAddress);
            Assert.True(back.NetworkInterfaceDatas[0].Dhcp);
            Assert.Equal("pw", back.NetworkShareParameters.Password);
        }
    }
}
