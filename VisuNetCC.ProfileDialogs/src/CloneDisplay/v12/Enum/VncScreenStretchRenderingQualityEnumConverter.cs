/*
 * Declares the stretch rendering choices and attaches a converter using the
 * ScreenStretchRenderingQuality prefix. SSQ_GDI is 0 and the default; HIGH is 1 and LOW is 2, so
 * numeric order doesn't follow quality order.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.VNCClient;

using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v12.Enum
{
    [System.ComponentModel.TypeConverter(typeof(VncScreenStretchRenderingQualityEnumConverter))]
    public enum VncScreenStretchRenderingQualityEnum
    {
        SSQ_GDI,
        SSQ_GDIPLUS_HIGH,
        SSQ_GDIPLUS_LOW
    }

    internal class VncScreenStretchRenderingQualityEnumConverter : EnumLocalizerTypeConverterBase<VncScreenStretchRenderingQualityEnum>
    {
        protected override ResourceManager ResourceManager => Enums.ResourceManager;
        protected override string Prefix => "ScreenStretchRenderingQuality";
    }
}
