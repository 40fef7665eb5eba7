/*
 * Three audio playback modes, explicitly 0 to 2, PlayOnThisComputer being zero.
 */
namespace VisuNetCC.Dialogs.Profile.DRDC.v20.Enum
{
	[System.ComponentModel.TypeConverter(typeof(DrdcAudioModeEnumConverter))]
	public enum DrdcAudioModeEnum
	{
		PlayOnThisComputer = 0,
		PlayOnRemoteComputer = 1,
		DoNotPlay = 2
	}
}
