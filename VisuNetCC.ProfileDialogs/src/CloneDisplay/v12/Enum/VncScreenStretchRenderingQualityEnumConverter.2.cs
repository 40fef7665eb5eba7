/*
 * Declares the rendering quality choices for stretched screens as an enum with implicit values 0
 * to 2, and binds it through the TypeConverter attribute to an empty subclass of the generic
 * EnumTypeConverter.
 */
using System;
using System.ComponentModel;

using VisuNetCC.ProfileDialogs.CloneDisplay.v12.Enum;
using VisuNetCC.ProfileDialogs.Common;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v12.Enum
{
    #region VncScreenStretchRenderingQualityEnum

    [TypeConverter(typeof(VncScreenStretchRenderingQualityEnumConverter))]
    public enum VncScreenStretchRenderingQualityEnum
    {
        SSQ_GDI,
        SSQ_GDIPLUS_HIGH,
        SSQ_GDIPLUS_LOW
    }

    public class VncScreenStretchRenderingQualityEnumConverter : EnumTypeConverter<VncScreenStretchRenderingQualityEnum>
    {

    }

    #endregion

}
