using System.Resources;
using VisuNetCC.Resources.RMShell5.VNCClient;

using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v13.Enum
{
    /// <summary>
    /// Shows encoding values for version 13. The prefix is "VNCEncoding", not the enum's own name.
    /// </summary>
    internal class VncEncodingEnumConverter : EnumLocalizerTypeConverterBase<VncEncodingEnum>
    {
        protected override ResourceManager ResourceManager => Enums.ResourceManager;
        protected override string Prefix => "VNCEncoding";
    }
}
