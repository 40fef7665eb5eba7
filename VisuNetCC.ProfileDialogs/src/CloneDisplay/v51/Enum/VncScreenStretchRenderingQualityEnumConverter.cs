/*
 * Gives the base localizing converter for VncScreenStretchRenderingQualityEnum the shared Enums
 * resource manager and the ScreenStretchRenderingQuality key prefix.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.VNCClient;

using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v51.Enum
{
    internal class VncScreenStretchRenderingQualityEnumConverter : EnumLocalizerTypeConverterBase<VncScreenStretchRenderingQualityEnum>
    {
        protected override ResourceManager ResourceManager => Enums.ResourceManager;
        protected override string Prefix => "ScreenStretchRenderingQuality";
    }
}
