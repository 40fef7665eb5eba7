/*
 * Declares the screen stretch modes as an enum and uses the TypeConverter attribute to attach an
 * empty EnumTypeConverter subclass that handles its conversions.
 */
using System;
using System.ComponentModel;

using VisuNetCC.ProfileDialogs.Common;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v10.Enum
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
