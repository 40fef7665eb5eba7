/*
 * Lists connection speed choices numbered 1 to 7, so zero matches no member and AutoDetect is 7.
 */
using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.DRDC.v12.Enum
{
  [TypeConverter(typeof(DrdcNetworkConnectionTypeEnumConverter))]
  public enum DrdcNetworkConnectionTypeEnum
  {
    Modem = 1,
    LowSpeedBroadband = 2,
    Satellite = 3,
    HighSpeedBroadband = 4,
    WAN = 5,
    LAN = 6,
    AutoDetect = 7,
  }
}
