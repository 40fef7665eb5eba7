/*
 * Lists connection speed choices numbered 0 to 6, so Modem is zero, one below the DRDC numbering.
 */
using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.RDP.v10
{
  [TypeConverter(typeof(RdpNetworkConnectionTypeEnumConverter))]
  public enum RdpNetworkConnectionTypeEnum
  {
    Modem = 0,
    LowSpeedBroadband = 1,
    Satellite = 2,
    HighSpeedBroadband = 3,
    WAN = 4,
    LAN = 5,
    AutoDetect = 6,
  }
}
