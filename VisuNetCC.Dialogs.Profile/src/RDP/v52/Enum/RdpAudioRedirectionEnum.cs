/*
 * Repeats the v51 audio redirection enum as a distinct v52 type, so a cast through uint moves
 * values between them unchanged.
 */
using System.ComponentModel;
using VisuNetCC.Resources;

namespace VisuNetCC.Dialogs.Profile.RDP.v52.Enum
{
    #region RdpAudioRedirectionEnum
    /// <summary>
    /// RdpAudioRedirectionEnum
    /// </summary>
    [TypeConverter(typeof(RdpAudioRedirectionEnumConverter))]
    public enum RdpAudioRedirectionEnum : uint
    {
        Redirect = 0,
        PlayOnServer = 1,
        Disable = 2
    }
    #endregion
}
