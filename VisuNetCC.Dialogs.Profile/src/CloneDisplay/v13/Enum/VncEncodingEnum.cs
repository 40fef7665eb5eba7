/*
 * Encodings with explicit, gapped values (no 1, 3 or 10 to 15), so they are not indices.
 */
namespace VisuNetCC.Dialogs.Profile.CloneDisplay.v13.Enum
{
	[System.ComponentModel.TypeConverter(typeof(VncEncodingEnumConverter))]
	public enum VncEncodingEnum
	{
		RFB_RAW = 0x00,
		RFB_RRE = 0x02,
		RFB_CORRE = 0x04,
		RFB_HEXTILE = 0x05,
		RFB_ZLIB = 0x06,
		RFB_TIGHT = 0x07,
		RFB_ZLIBHEX = 0x08,
		RFB_ULTRA = 0x09,
		RFB_ZRLE = 16,
		RFB_ZYWRLE = 17
	}
}
