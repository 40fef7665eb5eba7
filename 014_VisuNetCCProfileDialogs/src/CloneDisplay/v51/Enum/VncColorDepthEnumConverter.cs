using System.Resources;
using VisuNetCC.Resources.RMShell5.VNCClient;

using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v51.Enum
{
    /// <summary>
    /// Shows ColorDepth values by localized name. Resource keys are looked up in the shared Enums
    /// table under this prefix.
    /// </summary>
    internal class VncColorDepthEnumConverter : EnumLocalizerTypeConverterBase<VncColorDepthEnum>
    {
        protected override ResourceManager ResourceManager => Enums.ResourceManager;
        /// <summary>
        /// Changing this prefix requires matching resource entries, or the names will not resolve.
        /// </summary>
        protected override string Prefix => "ColorDepth";
    }
}
