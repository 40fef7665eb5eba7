/*
 * Localizes DrdcColorDepthEnum values from the RDPClient Enums resources; its prefix,
 * RdpColorDepthEnum, does not follow the type name.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.RDPClient;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.DRDC.v20.Enum
{
    internal class DrdcColorDepthEnumConverter : EnumLocalizerTypeConverterBase<DrdcColorDepthEnum>
    {
        protected override ResourceManager ResourceManager
        {
            get { return Enums.ResourceManager; }
        }

        protected override string Prefix { get { return "RdpColorDepthEnum"; } }
    }
}
