/*
 * Checks the texts the RFID resource manager gives for a reader configuration file name: a known
 * configuration gets its friendly name and help texts, while an unknown one falls back to its own
 * file name and the default help text.
 */
using WelvoNia.Rfid.Dallatix.ConfigFiles;
using Xunit;

namespace VisuNetCC.Tests.Resources
{
    public class ResourceTests
    {
        private const string Prs104 = "TWN4_xCx464_PRS104_Multi_CDC_Simple_Protocol.bix";

        [Fact]
        public void KnownConfigGivesItsResourceTexts()
        {
            // The friendly name is the file name without its .bix extension.
            Assert.Equal("TWN4_xCx464_PRS104_Multi_CDC_Simple_Protocol", RfidResourceManager.GetFriendlyName(Prs104));
            Assert.Equal("This is a proprietary LF only configuration, optimized for speed and UID only.", RfidResourceManager.GetHelpTextAppFromConfig(Prs104));
            // This config has no short description: its connection-type text stands in.
            Assert.Equal(RfidResourceManager.GetConnectionTypeHelpText(Prs104), RfidResourceManager.GetShortDescriptionFromFromConfig(Prs104));
        }

        [Fact]
        public void UnknownConfigFallsBackToItsNameAndTheDefaults()
        {
            const string custom = "MyOwn.bix";
            // The default text keeps its line break and indentation as stored, so the comparison
            // is exact.
            var defaultText = "This is the reader configuration in its default\n        state. You could use it to read Multi-technology Transponders (not proprietary).";
            Assert.Equal(custom, RfidResourceManager.GetFriendlyName(custom));
            Assert.Equal(defaultText, RfidResourceManager.GetHelpTextAppFromConfig(custom));
            Assert.Equal(defaultText, RfidResourceManager.GetShortDescriptionFromFromConfig(custom));
        }
    }
}
