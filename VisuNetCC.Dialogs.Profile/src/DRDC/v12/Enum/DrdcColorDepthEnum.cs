/*
 * Color depths valued by the number in each name: 15, 16, 24, 32.
 */
namespace VisuNetCC.Dialogs.Profile.DRDC.v12.Enum
{
	[System.ComponentModel.TypeConverter(typeof(DrdcColorDepthEnumConverter))]
	public enum DrdcColorDepthEnum
	{
		HighColor15 = 15,
		HighColor16 = 16,
		TrueColor24 = 24,
		HighestQuality32 = 32
	}
}
