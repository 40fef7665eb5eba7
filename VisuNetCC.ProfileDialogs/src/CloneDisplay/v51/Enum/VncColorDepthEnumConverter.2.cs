/*
 * Lists the color depth choices as an enum numbered 0 to 3 in declared order, and registers an
 * empty EnumTypeConverter subclass for it through the TypeConverter attribute.
 */
using System;
using System.ComponentModel;

using VisuNetCC.ProfileDialogs.CloneDisplay.v51.Enum;
using VisuNetCC.ProfileDialogs.Common;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v51.Enum
{
    #region VncColorDepthEnum

    [TypeConverter(typeof(VncColorDepthEnumConverter))]
    public enum VncColorDepthEnum
    {
        COLOR_FULL,
        COLOR_256,
        COLOR_64,
        COLOR_8
    }

    public class VncColorDepthEnumConverter : EnumTypeConverter<VncColorDepthEnum>
    {

    }

    #endregion

}
