/*
 * Localizes DrdcAudioModeEnum values for display, using the DRDC enum resources with the
 * AudioModeEnum prefix.
 */
namespace VisuNetCC.ProfileDialogs.DRDC.v12.Enum
{
  using System.Resources;
  using VisuNetCC.Resources.RMShell5.DRDC;
  using VisuNetCC4.Shared.Localization;

  internal class DrdcAudioModeEnumConverter : EnumLocalizerTypeConverterBase<DrdcAudioModeEnum>
  {
    protected override ResourceManager ResourceManager => Enums.ResourceManager;

    protected override string Prefix => "AudioModeEnum";
  }
}
