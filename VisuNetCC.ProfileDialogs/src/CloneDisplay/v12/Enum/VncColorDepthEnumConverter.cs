/*
 * Declares the four color-depth choices and, through the TypeConverter attribute, binds them to a
 * converter that names them from the Enums resources under the ColorDepth prefix.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.VNCClient;

using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v12.Enum
{
    [System.ComponentModel.TypeConverter(typeof(VncColorDepthEnumConverter))]
    public enum VncColorDepthEnum
    {
        COLOR_FULL,
        COLOR_256,
        COLOR_64,
        COLOR_8
    }

    internal class VncColorDepthEnumConverter : EnumLocalizerTypeConverterBase<VncColorDepthEnum>
    {
        protected override ResourceManager ResourceManager => Enums.ResourceManager;
        protected override string Prefix => "ColorDepth";

    }
}
