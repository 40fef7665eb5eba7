/*
 * Lists proxy choices for a connection, with zero meaning none, each value fixed explicitly.
 */
using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.VNC.v10
{
  [TypeConverter(typeof(VncConnectionProxyTypeEnumConverter))]
  public enum VncConnectionProxyTypeEnum
  {
      VPT_NONE = 0x0,
      VPT_SOCKS5 = 0x1,
      VPT_HTTP = 0x2,
      VPT_ULTRA_REPEATER = 0x3,
  }
}
