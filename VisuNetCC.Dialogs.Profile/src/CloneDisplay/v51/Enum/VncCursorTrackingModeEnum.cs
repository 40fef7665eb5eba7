/*
 * Four cursor tracking modes valued 0 to 3 in declaration order.
 */
namespace VisuNetCC.Dialogs.Profile.CloneDisplay.v51.Enum;

[System.ComponentModel.TypeConverter(typeof(VncCursorTrackingModeEnumConverter))]
public enum VncCursorTrackingModeEnum
{
	VCT_NO_CURSOR = 0,
	VCT_DOT_CURSOR,
	VCT_NORMAL_CURSOR,
	VCT_SMALL_CURSOR
}
