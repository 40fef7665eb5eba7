/*
 * Mirrors the v12 VNC enums exactly under the v13 namespace, with the same members, numbers and
 * TypeConverter bindings. They are distinct types, so code handling both versions converts between
 * them with a cast through int.
 */
using System.ComponentModel;
using VisuNetCC.Resources;

namespace VisuNetCC.Dialogs.Profile.VNC.v13
{
    #region VncEncodingEnum

    /// <summary>
    /// Encoding numbers jump from 9 to 16 and skip 1 and 3; the gaps have no member, so a cast of
    /// such a number yields an unnamed value.
    /// </summary>
    [TypeConverter(typeof(VncEncodingEnumConverter))]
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
    #endregion

    #region VncCursorModeEnum

    [TypeConverter(typeof(VncCursorModeEnumConverter))]
    public enum VncCursorModeEnum
    {
        CM_TRACK_LOCALLY = 0,
        CM_REMOTE_DEAL = 1,
        CM_DONT_SHOW_REM = 2
    }

    #endregion

    #region VncEncryptionPluginTypeEnum

    [TypeConverter(typeof(VncEncryptionPluginTypeEnumConverter))]
    public enum VncEncryptionPluginTypeEnum
    {
        EPT_NONE = 0,
        EPT_MSRC4 = 1,
        EPT_SECUREVNC = 2
    }

    #endregion

    #region VncCursorTrackingModeEnum

    [TypeConverter(typeof(VncCursorTrackingModeEnumConverter))]
    public enum VncCursorTrackingModeEnum
    {
        VCT_NO_CURSOR = 0,
        VCT_DOT_CURSOR = 1,
        VCT_NORMAL_CURSOR = 2,
        VCT_SMALL_CURSOR = 3
    }

    #endregion

    #region VncScreenStretchModeEnum

    [TypeConverter(typeof(VncScreenStretchModeEnumConverter))]
    public enum VncScreenStretchModeEnum
    {
        /// <summary>
        /// Members carry no explicit numbers and so take 0, 1 and 2 by position, and changing their
        /// order changes how stored numbers are read.
        /// </summary>
        SSM_NONE,
        SSM_FREE,
        SSM_ASPECT
    }


    #endregion

    #region VncScreenStretchRenderingQualityEnum

    [TypeConverter(typeof(VncScreenStretchRenderingQualityEnumConverter))]
    public enum VncScreenStretchRenderingQualityEnum
    {
        SSQ_GDI,
        SSQ_GDIPLUS_HIGH,
        SSQ_GDIPLUS_LOW
    }

    #endregion

    #region VncColorDepthEnum

    [TypeConverter(typeof(VncColorDepthEnumConverter))]
    public enum VncColorDepthEnum
    {
        COLOR_FULL = 0,
        COLOR_256 = 1,
        COLOR_64 = 2,
        COLOR_8 = 3
    }

    #endregion

    #region VncConnectionProxyTypeEnum

    [TypeConverter(typeof(VncConnectionProxyTypeEnumConverter))]
    public enum VncConnectionProxyTypeEnum
    {
        /// <summary>
        /// VPT_NONE at 0 is what an unset field holds, and the values run without gaps up to 3.
        /// </summary>
        VPT_NONE = 0,
        VPT_SOCKS5 = 1,
        VPT_HTTP = 2,
        VPT_ULTRA_REPEATER = 3
    }

    #endregion
}
