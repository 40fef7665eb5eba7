/*
 * Lists where Windows key combinations apply: this computer, the remote one, or full screen only.
 */
using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.RDP.v10
{
  [TypeConverter(typeof(ApplyWindowsKeyCombinationsEnumConverter))]
  public enum ApplyWindowsKeyCombinationsEnum
  {
    OnThisComputer = 0,
    OnTheRemoteComputer = 1,
    OnlyWhenUsingTheFullScreen = 2,
  }
}
