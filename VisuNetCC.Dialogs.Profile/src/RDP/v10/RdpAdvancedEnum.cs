/*
 * Lists the values RDP v10 profile settings choose from: network connection type, color depth,
 * where Windows key combinations apply and the server authentication level. Each enum names its
 * own TypeConverter, which TypeDescriptor-based tools such as a property grid use to convert
 * values to and from text.
 */
using VisuNetCC.Resources;
using System.ComponentModel;

namespace VisuNetCC.Dialogs.Profile.RDP.v10
{
    #region RdpNetworkConnectionTypeEnum
    [TypeConverter(typeof(RdpNetworkConnectionTypeEnumConverter))]
    public enum RdpNetworkConnectionTypeEnum
    {
        Modem = 0,
        LowSpeedBroadband = 1,
        Satellite = 2,
        HighSpeedBroadband = 3,
        WAN = 4,
        LAN = 5,
        AutoDetect = 6
    }
    #endregion

    #region RdpColorDepthEnum
    /// <summary>
    /// Values equal the bit depth, so a stored 24 casts to TrueColor24, while a number such as 8
    /// becomes an unnamed value.
    /// </summary>
    [TypeConverter(typeof(RdpColorDepthEnumConverter))]
    public enum RdpColorDepthEnum
    {
        HighColor15 = 15,
        HighColor16 = 16,
        TrueColor24 = 24,
        HighestQuality32 = 32
    }
    #endregion

    #region ApplyWindowsKeyCombinationsEnum
    [TypeConverter(typeof(ApplyWindowsKeyCombinationsEnumConverter))]
    public enum ApplyWindowsKeyCombinationsEnum
    {
        OnThisComputer = 0,
        OnTheRemoteComputer = 1,
        OnlyWhenUsingTheFullScreen = 2
    }
    #endregion

    #region AuthenticationLevelEnum
    [TypeConverter(typeof(AuthenticationLevelEnumConverter))]
    public enum AuthenticationLevelEnum
    {
        NoAuthentication = 0,
        ServerAuthenticationRequired = 1,
        ServerAuthenticationAttempted = 2
    }
    #endregion
}
