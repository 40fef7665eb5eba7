/*
 * Lists color reduction levels, from COLOR_FULL at zero through COLOR_8 at 3.
 */
using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.VNC.v10
{
  [TypeConverter(typeof(VncColorDepthEnumConverter))]
  public enum VncColorDepthEnum
  {
    COLOR_FULL = 0,
    COLOR_256 = 1,
    COLOR_64 = 2,
    COLOR_8 = 3,
  }
}
