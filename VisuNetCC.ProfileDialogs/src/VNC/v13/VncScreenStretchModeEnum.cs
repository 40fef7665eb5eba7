/*
 * Lists screen stretch modes numbered 0 to 2, with SSM_NONE as zero.
 */
using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.VNC.v13
{
  [TypeConverter(typeof(VncScreenStretchModeEnumConverter))]
  public enum VncScreenStretchModeEnum
  {
    SSM_NONE = 0x0,
    SSM_FREE = 0x1,
    SSM_ASPECT = 0x2
  }
}
