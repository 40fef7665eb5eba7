/*
 * Localizes DrdcApplyWindowsKeyCombinationsEnum values for display, drawing on the RDPClient enum
 * resources with the ApplyWindowsKeyCombinationsEnum prefix.
 */
namespace VisuNetCC.ProfileDialogs.DRDC.v12.Enum
{
  using System.Resources;
  using VisuNetCC.Resources.RMShell5.RDPClient;
  using VisuNetCC4.Shared.Localization;

  internal class DrdcApplyWindowsKeyCombinationsEnumConverter : EnumLocalizerTypeConverterBase<DrdcApplyWindowsKeyCombinationsEnum>
  {
    protected override ResourceManager ResourceManager => Enums.ResourceManager;

    protected override string Prefix => "ApplyWindowsKeyCombinationsEnum";
  }
}
