/*
 * Defines the three screen-stretch modes and their converter. The converter reads display names
 * from the VNC client Enums resources under the prefix ScreenStretchMode.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.VNCClient;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v10.Enum
{
    /// <summary>
    /// With this attribute, TypeDescriptor.GetConverter on the enum returns
    /// VncScreenStretchModeEnumConverter.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(VncScreenStretchModeEnumConverter))]
    public enum VncScreenStretchModeEnum
    {
        SSM_NONE,
        SSM_FREE,
        SSM_ASPECT
    }

    class VncScreenStretchModeEnumConverter : EnumLocalizerTypeConverterBase<VncScreenStretchModeEnum>
    {
        protected override ResourceManager ResourceManager => Enums.ResourceManager;
        protected override string Prefix => "ScreenStretchMode";
    }
}
