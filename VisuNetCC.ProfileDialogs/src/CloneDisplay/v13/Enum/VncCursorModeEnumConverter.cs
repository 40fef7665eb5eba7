/*
 * Gives the base localizing converter for VncCursorModeEnum the Enums resource manager and the
 * CursorMode prefix.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.VNCClient;

using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v13.Enum
{
    internal class VncCursorModeEnumConverter : EnumLocalizerTypeConverterBase<VncCursorModeEnum>
    {
        protected override ResourceManager ResourceManager => Enums.ResourceManager;
        protected override string Prefix => "CursorMode";
    }
}
