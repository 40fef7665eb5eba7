/*
 * Declares the connection proxy kinds as an enum, numbered 0 to 3 in declared order, and ties it
 * through the TypeConverter attribute to an empty subclass of the shared generic
 * EnumTypeConverter.
 */
using System;
using System.ComponentModel;

using VisuNetCC.ProfileDialogs.CloneDisplay.v13.Enum;
using VisuNetCC.ProfileDialogs.Common;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v13.Enum
{
    #region VncConnectionProxyTypeEnum

    [TypeConverter(typeof(VncConnectionProxyTypeEnumConverter))]
    public enum VncConnectionProxyTypeEnum
    {
        VPT_NONE,
        VPT_SOCKS5,
        VPT_HTTP,
        VPT_ULTRA_REPEATER,
    }

    public class VncConnectionProxyTypeEnumConverter : EnumTypeConverter<VncConnectionProxyTypeEnum>
    {

    }

    #endregion

}
