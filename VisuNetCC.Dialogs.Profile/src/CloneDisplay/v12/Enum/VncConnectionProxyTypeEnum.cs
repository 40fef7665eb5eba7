/*
 * Four proxy types, explicitly 0 to 3, so the zero default is VPT_NONE.
 */
namespace VisuNetCC.Dialogs.Profile.CloneDisplay.v12.Enum
{
	[System.ComponentModel.TypeConverter(typeof(VncConnectionProxyTypeEnumConverter))]
	public enum VncConnectionProxyTypeEnum
	{
		VPT_NONE = 0,
		VPT_SOCKS5 = 1,
		VPT_HTTP = 2,
		VPT_ULTRA_REPEATER = 3
	}
}
