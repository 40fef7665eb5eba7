/*
 * Three screen stretch modes valued 0 to 2 in declaration order.
 */
namespace VisuNetCC.Dialogs.Profile.CloneDisplay.v12.Enum
{
	[System.ComponentModel.TypeConverter(typeof(VncScreenStretchModeEnumConverter))]
	public enum VncScreenStretchModeEnum
	{
		SSM_NONE = 0,
		SSM_FREE,
		SSM_ASPECT
	}
}
