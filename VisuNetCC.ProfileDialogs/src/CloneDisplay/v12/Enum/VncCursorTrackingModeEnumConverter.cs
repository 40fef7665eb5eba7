/*
 * Gives the base localizing converter for VncCursorTrackingModeEnum the shared Enums resource
 * manager and the CursorTrackingMode key prefix.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.VNCClient;

using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v12.Enum
{
    internal class VncCursorTrackingModeEnumConverter : EnumLocalizerTypeConverterBase<VncCursorTrackingModeEnum>
    {
        protected override ResourceManager ResourceManager => Enums.ResourceManager;
        protected override string Prefix => "CursorTrackingMode";
    }
}
