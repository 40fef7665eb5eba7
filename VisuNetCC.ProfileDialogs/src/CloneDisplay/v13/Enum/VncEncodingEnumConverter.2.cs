/*
 * Declares the encoding choices as an enum with explicit, non-contiguous values and ties it to an
 * empty EnumTypeConverter subclass through the TypeConverter attribute.
 */
using System;
using System.ComponentModel;

using VisuNetCC.ProfileDialogs.CloneDisplay.v13.Enum;
using VisuNetCC.ProfileDialogs.Common;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v13.Enum
{
    #region VncEncodingEnum

    [TypeConverter(typeof(VncEncodingEnumConverter))]
    public enum VncEncodingEnum
    {
        /// <summary>
        /// RFB_RAW is 0, so it is the default value; 1, 3 and 10 to 15 belong to no member.
        /// </summary>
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

    public class VncEncodingEnumConverter : EnumTypeConverter<VncEncodingEnum>
    {

    }

    #endregion

}
