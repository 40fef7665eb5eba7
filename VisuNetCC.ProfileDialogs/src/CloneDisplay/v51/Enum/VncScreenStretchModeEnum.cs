/*
 * Lists screen stretch modes; zero is SSM_NONE, and the attached TypeConverter handles conversion.
 */
using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v51.Enum
{
  [TypeConverter(typeof(VncScreenStretchModeEnumConverter))]
  public enum VncScreenStretchModeEnum
  {
    SSM_NONE = 0x0,
    SSM_FREE = 0x1,
    SSM_ASPECT = 0x2
  }
}
