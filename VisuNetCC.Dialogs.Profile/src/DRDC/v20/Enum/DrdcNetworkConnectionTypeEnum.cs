/*
 * Seven connection types valued 1 to 7; no member is 0, so the default value is unnamed.
 */
namespace VisuNetCC.Dialogs.Profile.DRDC.v20.Enum
{
	[System.ComponentModel.TypeConverter(typeof(DrdcNetworkConnectionTypeEnumConverter))]
	public enum DrdcNetworkConnectionTypeEnum
	{
		Modem = 1,
		LowSpeedBroadband = 2,
		Satellite = 3,
		HighSpeedBroadband = 4,
		WAN = 5,
		LAN = 6,
		AutoDetect = 7
	}
}
