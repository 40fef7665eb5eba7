/*
 * Four authentication levels valued 0 to 3; ConnectAndDontWarnMe is the zero value.
 */
namespace VisuNetCC.Dialogs.Profile.DRDC.v20.Enum
{
	[System.ComponentModel.TypeConverter(typeof(DrdcAuthenticationLevelEnumConverter))]
	public enum DrdcAuthenticationLevelEnum
	{
		ConnectAndDontWarnMe = 0,
		DoNotConnect = 1,
		WarnMe = 2,
		NoAuthentication = 3
	}
}
