/*
 * Localizes DrdcAuthenticationLevelEnum values for display, using the DRDC enum resources and the
 * AuthenticationLevelEnum key prefix.
 */
namespace VisuNetCC.ProfileDialogs.DRDC.v12.Enum
{
  using System.Resources;
  using VisuNetCC.Resources.RMShell5.DRDC;
  using VisuNetCC4.Shared.Localization;

  internal class DrdcAuthenticationLevelEnumConverter : EnumLocalizerTypeConverterBase<DrdcAuthenticationLevelEnum>
  {
    protected override ResourceManager ResourceManager => Enums.ResourceManager;

    protected override string Prefix => "AuthenticationLevelEnum";
  }
}
