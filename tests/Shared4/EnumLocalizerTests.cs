/*
 * Tests the enum localizer converter base with an enum whose converter reads display texts from a
 * resource manager. A member converts to its resource text and back, a member without a resource
 * shows its own name, and the static ConvertToString reaches the converter through the enum's
 * TypeConverter attribute.
 */
using System.ComponentModel;
using System.Resources;
using VisuNetCC4.Shared.Localization;
using Xunit;

namespace VisuNetCC.Tests.Shared4
{
    [TypeConverter(typeof(AudioModeEnumConverter))]
    public enum AudioModeEnum
    {
        PlayOnThisComputer,
        PlayOnRemoteComputer,
        /// <summary>
        /// Unlisted is expected to have no resource key, so it shows by name.
        /// </summary>
        Unlisted
    }

    // No Prefix override: the enum's name is the prefix of the DRDC keys "AudioModeEnum_<member>".
    public class AudioModeEnumConverter : EnumLocalizerTypeConverterBase<AudioModeEnum>
    {
        protected override ResourceManager ResourceManager => VisuNetCC.Resources.RMShell5.DRDC.Enums.ResourceManager;
    }

    public class EnumLocalizerTests
    {
        [Fact]
        public void MemberShowsAsPrefixedResourceAndReadsBack()
        {
            TypeConverter converter = new AudioModeEnumConverter();

            Assert.Equal("Play on remote computer", converter.ConvertToString(AudioModeEnum.PlayOnRemoteComputer));
            // Conversion back parses the localized text to the same member.
            Assert.Equal(AudioModeEnum.PlayOnRemoteComputer, converter.ConvertFromString("Play on remote computer"));
        }

        [Fact]
        public void MemberWithoutResourceShowsByName()
        {
            // The converter here comes from TypeDescriptor, found through the attribute rather
            // than built directly.
            Assert.Equal("Unlisted", TypeDescriptor.GetConverter(typeof(AudioModeEnum)).ConvertToString(AudioModeEnum.Unlisted));
        }

        [Fact]
        public void StaticConvertToStringUsesTheEnumsConverter()
        {
            Assert.Equal("Play on this computer",
                EnumLocalizerTypeConverterBase<AudioModeEnum>.ConvertToString(AudioModeEnum.PlayOnThisComputer));
        }
    }
}
