/*
 * Seven connection types valued 0 to 6 in order; each selects a preset in NetworkConnectionType.
 */
using DevExpress.Mvvm;

namespace VisuNetCC.ProfileDialogs.RDP.v12.Enum
{
    public enum RdpNetworkConnectionTypeEnum
    {
        Modem,
        LowSpeedBroadband,
        Satellite,
        HighSpeedBroadband,
        WAN,
        LAN,
        AutoDetect
    }
}
