/*
 * Localizes DrdcColorDepthEnum values for display, taking the RDPClient enum resources and the
 * RdpColorDepthEnum prefix.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.RDPClient;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.DRDC.v12.Enum
{
  internal class DrdcColorDepthEnumConverter : EnumLocalizerTypeConverterBase<DrdcColorDepthEnum>
  {
    protected override ResourceManager ResourceManager => Enums.ResourceManager;

    protected override string Prefix => "RdpColorDepthEnum";
  }
}
