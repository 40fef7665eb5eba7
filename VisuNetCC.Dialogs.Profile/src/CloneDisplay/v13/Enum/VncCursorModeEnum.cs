/*
 * Three cursor modes, 0 to 2 by declaration order, CM_TRACK_LOCALLY first.
 */
namespace VisuNetCC.Dialogs.Profile.CloneDisplay.v13.Enum
{
	[System.ComponentModel.TypeConverter(typeof(VncCursorModeEnumConverter))]
	public enum VncCursorModeEnum
	{
		CM_TRACK_LOCALLY = 0,
		CM_REMOTE_DEAL,
		CM_DONT_SHOW_REM
	}
}
