/*
 * Lists audio redirection choices as unsigned 32-bit values, with Redirect as zero.
 */
using System;
using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.RDP.v52.Enum
{
  [TypeConverter(typeof(RdpAudioRedirectionEnumConverter))]
  public enum RdpAudioRedirectionEnum : UInt32
  {
    Redirect = 0,
    PlayOnServer = 1,
    Disable = 2
  }
}
