/*
 * Localizes DrdcNetworkConnectionTypeEnum values from the DRDC enum resources, leaving the key
 * prefix to the base converter.
 */
namespace VisuNetCC.ProfileDialogs.DRDC.v12.Enum
{
  using System.Resources;
  using VisuNetCC.Resources.RMShell5.DRDC;
  using VisuNetCC4.Shared.Localization;

  internal class DrdcNetworkConnectionTypeEnumConverter : EnumLocalizerTypeConverterBase<DrdcNetworkConnectionTypeEnum>
  {

    protected override ResourceManager ResourceManager => Enums.ResourceManager;
  }
}
