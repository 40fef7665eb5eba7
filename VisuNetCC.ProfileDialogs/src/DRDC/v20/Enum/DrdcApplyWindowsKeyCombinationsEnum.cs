/*
 * Lists where Windows key combinations apply: locally, remotely, or only in full screen, numbered
 * 0 to 2.
 */
using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.DRDC.v20.Enum
{
  [TypeConverter(typeof(DrdcApplyWindowsKeyCombinationsEnumConverter))]
  public enum DrdcApplyWindowsKeyCombinationsEnum
  {
    OnThisComputer = 0,
    OnTheRemoteComputer = 1,
    OnlyWhenUsingTheFullScreen = 2,
  }
}
