/*
 * Three encryption plugin types, explicitly 0 to 2, with EPT_NONE as zero.
 */
namespace VisuNetCC.Dialogs.Profile.CloneDisplay.v13.Enum
{
	[System.ComponentModel.TypeConverter(typeof(VncEncryptionPluginTypeEnumConverter))]
	public enum VncEncryptionPluginTypeEnum
	{
		EPT_NONE = 0,
		EPT_MSRC4 = 1,
		EPT_SECUREVNC = 2
	}
}
