/*
 * Declares the encodings with explicit, non-contiguous numbers, so a stored value stays stable if
 * members are reordered; casting 10 through 15 yields unnamed values. The attached converter uses
 * the VNCEncoding prefix.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.VNCClient;

using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v13.Enum
{
    [System.ComponentModel.TypeConverter(typeof(VncEncodingEnumConverter))]
    public enum VncEncodingEnum
    {
        RFB_RAW = 0,
        RFB_RRE = 2,
        RFB_CORRE = 4,
        RFB_HEXTILE = 5,
        RFB_ZLIB = 6,
        RFB_TIGHT = 7,
        RFB_ZLIBHEX = 8,
        RFB_ULTRA = 9,
        RFB_ZRLE = 16,
        RFB_ZYWRLE = 17
    }

    internal class VncEncodingEnumConverter : EnumLocalizerTypeConverterBase<VncEncodingEnum>
    {
        protected override ResourceManager ResourceManager => Enums.ResourceManager;
        protected override string Prefix => "VNCEncoding";
    }
}
