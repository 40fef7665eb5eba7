/*
 * Declares the screen stretch modes as an enum, with SSM_NONE at 0 as its default, and attaches an
 * empty EnumTypeConverter subclass through the TypeConverter attribute.
 */
using System;
using System.ComponentModel;

using VisuNetCC.ProfileDialogs.CloneDisplay.v13.Enum;
using VisuNetCC.ProfileDialogs.Common;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v13.Enum
{
    #region VncScreenStretchModeEnum

    [TypeConverter(typeof(VncScreenStretchModeEnumConverter))]
    public enum VncScreenStretchModeEnum
    {
        SSM_NONE,
        SSM_FREE,
        SSM_ASPECT
    }

    public class VncScreenStretchModeEnumConverter : EnumTypeConverter<VncScreenStretchModeEnum>
    {

    }

    #endregion

}
