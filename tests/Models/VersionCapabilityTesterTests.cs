/*
 * Checks which features VersionCapabilityTester reports for pairs of service version and shell
 * version strings, including an unparsable service version and a null shell version, and which
 * protocol revisions it accepts.
 */
using VisuNetCC.Models;
using Xunit;

namespace VisuNetCC.Tests.Models
{
    public class VersionCapabilityTesterTests
    {
        [Fact]
        public void FeaturesFollowServiceAndShellVersion()
        {
            var unknown = new VersionCapabilityTester("not a version", null);
            var shell5 = new VersionCapabilityTester("2.5", "5.0");
            var shell6OnOldService = new VersionCapabilityTester("2.5", "6.0");
            var service30OnShell5 = new VersionCapabilityTester("3.0", "5.0");
            var shell6 = new VersionCapabilityTester("3.2", "6.0");

            Assert.False(unknown.SupportsEditingAutoConnectInformation());
            Assert.True(unknown.SupportsKeyboardInputLanguage());
            // With a null shell version, service 1.2 allows the volume mixer app, which service
            // 2.5 with shell 5.0 does not.
            Assert.True(new VersionCapabilityTester("1.2", null).SupportsEditingShowVolumeMixerApp());
            Assert.False(shell5.SupportsEditingShowVolumeMixerApp());
            Assert.True(shell5.SupportsAppList() && shell5.SupportsWallpaperLogo());
            Assert.False(new VersionCapabilityTester("1.3", "4.0").SupportsAppList());
            // Auto-logon needs both sides: service 2.5 with shell 6.0 and service 3.0 with shell
            // 5.0 each lack it, while service 3.2 with shell 6.0 has it.
            Assert.False(shell6OnOldService.SupportsAutoLogonInterface());
            Assert.False(service30OnShell5.SupportsAutoLogonInterface());
            Assert.False(service30OnShell5.SupportsKeyboardInputLanguage());
            Assert.True(shell6.SupportsAutoLogonInterface() && shell6.SupportsRfidReader());
            Assert.False(shell6.SupportsDisableTouchscreeen() || shell6.SupportsLogEntries() || shell6.SupportsPasswordPolicySettings());
            // Password policy is off at service 3.2 with shell 6.0 and on at service 3.5 with
            // shell 6.3.
            Assert.True(new VersionCapabilityTester("3.5", "6.3").SupportsPasswordPolicySettings());
            Assert.True(VersionCapabilityTester.IsProtocolRevisionCompatible("3.2"));
            Assert.False(VersionCapabilityTester.IsProtocolRevisionCompatible("3.3"));
            Assert.False(VersionCapabilityTester.IsProtocolRevisionCompatible(null));
        }
    }
}
