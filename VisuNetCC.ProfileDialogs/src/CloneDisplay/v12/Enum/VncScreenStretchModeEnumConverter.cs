/*
 * Declares the screen stretch modes, where SSM_NONE is 0 and the default. It attaches a converter
 * that takes their display names from the Enums resources under the ScreenStretchMode prefix.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.VNCClient;

using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v12.Enum
{
    [System.ComponentModel.TypeConverter(typeof(VncScreenStretchModeEnumConverter))]
    public enum VncScreenStretchModeEnum
    {
        SSM_NONE,
        SSM_FREE,
        SSM_ASPECT
    }

    internal class VncScreenStretchModeEnumConverter : EnumLocalizerTypeConverterBase<VncScreenStretchModeEnum>
    {
        protected override ResourceManager ResourceManager => Enums.ResourceManager;
        protected override string Prefix => "ScreenStretchMode";
    }
}
