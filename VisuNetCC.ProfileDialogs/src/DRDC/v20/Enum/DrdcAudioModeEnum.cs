/*
 * Lists audio playback choices, local, remote or none, numbered 0 to 2.
 */
using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.DRDC.v20.Enum
{
  [TypeConverter(typeof(DrdcAudioModeEnumConverter))]
  public enum DrdcAudioModeEnum
  {
    PlayOnThisComputer = 0,
    PlayOnRemoteComputer = 1,
    DoNotPlay = 2,
  }
}
