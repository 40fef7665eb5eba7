/*
 * Lists color depths whose values equal the bit count in each name, 15 to 32.
 */
using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.RDP.v12.Enum
{
  
  [TypeConverter(typeof(RdpColorDepthEnumConverter))]
  public enum RdpColorDepthEnum
  {    
    HighColor15       = 15,
    HighColor16       = 16,
    TrueColor24       = 24,
    HighestQuality32  = 32,
  }
}
