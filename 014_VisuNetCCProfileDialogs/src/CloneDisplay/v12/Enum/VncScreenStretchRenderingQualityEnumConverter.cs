using System.Resources;
using VisuNetCC.Resources.RMShell5.VNCClient;

using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v12.Enum
{
    /// <summary>
    /// Shows ScreenStretchRenderingQuality values by localized name for version 12. Resource keys
    /// come from the shared Enums table.
    /// </summary>
    internal class VncScreenStretchRenderingQualityEnumConverter : EnumLocalizerTypeConverterBase<VncScreenStretchRenderingQualityEnum>
    {
        protected override ResourceManager ResourceManager => Enums.ResourceManager;
        protected override string Prefix => "ScreenStretchRenderingQuality";
    }
}
