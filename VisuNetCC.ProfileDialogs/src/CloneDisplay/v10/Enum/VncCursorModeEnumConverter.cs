/*
 * Supplies localized names for VncCursorModeEnum by pointing the shared enum localizer base at the
 * VNC client Enums resources with the prefix CursorMode.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.VNCClient;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v10.Enum
{
    class VncCursorModeEnumConverter : EnumLocalizerTypeConverterBase<VncCursorModeEnum>
    {
        protected override ResourceManager ResourceManager => Enums.ResourceManager;
        protected override string Prefix => "CursorMode";
    }
}
