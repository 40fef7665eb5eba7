/*
 * Lists encryption plugin choices with explicit values, where zero, EPT_NONE, selects no plugin.
 */
using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.VNC.v10
{
  [TypeConverter(typeof(VncEncryptionPluginTypeEnumConverter))]
  public enum VncEncryptionPluginTypeEnum
  {
    EPT_NONE = 0x0,
    EPT_MSRC4 = 0x1,
    EPT_SECUREVNC = 0x2
  }
}
