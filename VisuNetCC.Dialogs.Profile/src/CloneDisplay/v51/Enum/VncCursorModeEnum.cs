/*
 * Three cursor modes valued 0 to 2 in declaration order.
 */
namespace VisuNetCC.Dialogs.Profile.CloneDisplay.v51.Enum;

[System.ComponentModel.TypeConverter(typeof(VncCursorModeEnumConverter))]
public enum VncCursorModeEnum
{
	CM_TRACK_LOCALLY = 0,
	CM_REMOTE_DEAL,
	CM_DONT_SHOW_REM
}
