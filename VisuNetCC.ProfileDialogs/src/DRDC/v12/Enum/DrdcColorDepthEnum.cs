/*
 * Lists color depths whose values equal the bit count in each name, from 15 to 32.
 */
using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.DRDC.v12.Enum
{
  
  [TypeConverter(typeof(DrdcColorDepthEnumConverter))]
  public enum DrdcColorDepthEnum
  {    
    HighColor15       = 15,
    HighColor16       = 16,
    TrueColor24       = 24,
    HighestQuality32  = 32,
  }
}
