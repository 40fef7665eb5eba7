/*
 * Four color depth choices valued 0 to 3, COLOR_FULL being 0.
 */
namespace VisuNetCC.Dialogs.Profile.CloneDisplay.v12.Enum
{
	[System.ComponentModel.TypeConverter(typeof(VncColorDepthEnumConverter))]
	public enum VncColorDepthEnum
	{
		COLOR_FULL = 0,
		COLOR_256,
		COLOR_64,
		COLOR_8
	}
}
