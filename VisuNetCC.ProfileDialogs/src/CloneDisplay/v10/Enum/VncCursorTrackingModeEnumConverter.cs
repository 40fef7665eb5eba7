/*
 * Supplies localized names for VncCursorTrackingModeEnum from the VNC client Enums resources,
 * through the shared localizer base, using the prefix CursorTrackingMode.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.VNCClient;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v10.Enum
{
    class VncCursorTrackingModeEnumConverter : EnumLocalizerTypeConverterBase<VncCursorTrackingModeEnum>
    {
        protected override ResourceManager ResourceManager => Enums.ResourceManager;
        protected override string Prefix => "CursorTrackingMode";
    }
}
