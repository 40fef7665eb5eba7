/*
 * Three stretch rendering qualities, explicitly 0 to 2, with SSQ_GDI as zero.
 */
namespace VisuNetCC.Dialogs.Profile.CloneDisplay.v13.Enum
{
	[System.ComponentModel.TypeConverter(typeof(VncScreenStretchRenderingQualityEnumConverter))]
	public enum VncScreenStretchRenderingQualityEnum
	{
		SSQ_GDI = 0,
		SSQ_GDIPLUS_HIGH = 1,
		SSQ_GDIPLUS_LOW = 2
	}
}
