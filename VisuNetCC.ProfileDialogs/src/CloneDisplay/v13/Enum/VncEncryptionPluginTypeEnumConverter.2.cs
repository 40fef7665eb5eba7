/*
 * Declares the encryption plugin choices as an enum, numbered 0 to 2 with EPT_NONE first, and
 * binds it to its own EnumTypeConverter subclass through the TypeConverter attribute.
 */
using System;
using System.ComponentModel;

using VisuNetCC.ProfileDialogs.CloneDisplay.v13.Enum;
using VisuNetCC.ProfileDialogs.Common;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v13.Enum
{
    #region VncEncryptionPluginTypeEnum

    [TypeConverter(typeof(VncEncryptionPluginTypeEnumConverter))]
    public enum VncEncryptionPluginTypeEnum
    {
        EPT_NONE,
        EPT_MSRC4,
        EPT_SECUREVNC
    }

    public class VncEncryptionPluginTypeEnumConverter : EnumTypeConverter<VncEncryptionPluginTypeEnum>
    {

    }

    #endregion

}
