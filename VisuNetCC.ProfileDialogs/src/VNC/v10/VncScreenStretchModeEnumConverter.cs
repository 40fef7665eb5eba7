/*
 * Hands the VNC client Enums ResourceManager and the prefix ScreenStretchMode to the enum
 * localizer base class, which converts VncScreenStretchModeEnum.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.VNCClient;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.VNC.v10
{
    internal class VncScreenStretchModeEnumConverter : EnumLocalizerTypeConverterBase<VncScreenStretchModeEnum>
    {
        protected override ResourceManager ResourceManager => Enums.ResourceManager;
        protected override string Prefix => "ScreenStretchMode";
    }
}
