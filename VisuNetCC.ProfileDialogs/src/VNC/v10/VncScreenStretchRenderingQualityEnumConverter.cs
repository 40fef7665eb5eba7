/*
 * Supplies the VNC client Enums ResourceManager and the prefix ScreenStretchRenderingQuality to
 * the enum localizer base class, which converts VncScreenStretchRenderingQualityEnum values.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.VNCClient;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.VNC.v10
{
    internal class VncScreenStretchRenderingQualityEnumConverter : EnumLocalizerTypeConverterBase<VncScreenStretchRenderingQualityEnum>
    {
        protected override ResourceManager ResourceManager => Enums.ResourceManager;
        protected override string Prefix => "ScreenStretchRenderingQuality";
    }
}
