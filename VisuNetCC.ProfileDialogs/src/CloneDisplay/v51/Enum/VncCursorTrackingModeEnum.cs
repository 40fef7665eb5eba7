/*
 * Lists four cursor display choices, from no cursor at 0 to small cursor at 3, each value fixed
 * explicitly.
 */
using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v51.Enum
{
  [TypeConverter(typeof(VncCursorTrackingModeEnumConverter))]
  public enum VncCursorTrackingModeEnum
  {
    VCT_NO_CURSOR = 0,
    VCT_DOT_CURSOR = 1,
    VCT_NORMAL_CURSOR = 2,
    VCT_SMALL_CURSOR = 3,
  }
}
