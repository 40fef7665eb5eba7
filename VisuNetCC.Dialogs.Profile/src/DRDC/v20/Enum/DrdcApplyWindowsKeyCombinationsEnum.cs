/*
 * Three choices for where Windows key combinations apply, explicitly valued 0 to 2.
 */
namespace VisuNetCC.Dialogs.Profile.DRDC.v20.Enum
{
	[System.ComponentModel.TypeConverter(typeof(DrdcApplyWindowsKeyCombinationsEnumConverter))]
	public enum DrdcApplyWindowsKeyCombinationsEnum
	{
		OnThisComputer = 0,
		OnTheRemoteComputer = 1,
		OnlyWhenUsingTheFullScreen = 2
	}
}
