/*
 * Lists rendering choices for stretched screens, one GDI and two GDIPLUS levels, numbered 0 to 2.
 */
using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.VNC.v13
{
  [TypeConverter(typeof(VncScreenStretchRenderingQualityEnumConverter))]
  public enum VncScreenStretchRenderingQualityEnum
  {
    SSQ_GDI = 0x0,
    SSQ_GDIPLUS_HIGH = 0x1,
    SSQ_GDIPLUS_LOW = 0x2
  }
}
