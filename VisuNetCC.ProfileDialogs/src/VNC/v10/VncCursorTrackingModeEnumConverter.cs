/*
 * Hands the VNC client Enums ResourceManager and the prefix CursorTrackingMode to the enum
 * localizer base class, which performs all conversion of VncCursorTrackingModeEnum.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.VNCClient;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.VNC.v10
{
    internal class VncCursorTrackingModeEnumConverter : EnumLocalizerTypeConverterBase<VncCursorTrackingModeEnum>
    {
        protected override ResourceManager ResourceManager => Enums.ResourceManager;
        protected override string Prefix => "CursorTrackingMode";
    }
}
