/*
 * Binds each of the four RDP enums to the localizer converter base, and each supplies the same
 * RDPClient enum resource manager, so their texts all come from one resource set. The classes
 * differ only in their type argument; any converter for a new enum would follow the same pattern,
 * adding its resource entries to that set.
 */
using VisuNetCC.ProfileDialogs.RDP.v12.Enum;
using VisuNetCC.Resources;
using RMShell5 = VisuNetCC.Resources.RMShell5;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.RDP.v12.Enum
{
    class ApplyWindowsKeyCombinationsEnumConverter : EnumLocalizerTypeConverterBase<ApplyWindowsKeyCombinationsEnum>
    {
        protected override System.Resources.ResourceManager ResourceManager => RMShell5.RDPClient.Enums.ResourceManager;
    }

    class AuthenticationLevelEnumConverter : EnumLocalizerTypeConverterBase<AuthenticationLevelEnum>
    {
        protected override System.Resources.ResourceManager ResourceManager => RMShell5.RDPClient.Enums.ResourceManager;
    }

    class RdpColorDepthEnumConverter : EnumLocalizerTypeConverterBase<RdpColorDepthEnum>
    {
        protected override System.Resources.ResourceManager ResourceManager => RMShell5.RDPClient.Enums.ResourceManager;
    }

    class RdpNetworkConnectionTypeEnumConverter : EnumLocalizerTypeConverterBase<RdpNetworkConnectionTypeEnum>
    {
        protected override System.Resources.ResourceManager ResourceManager => RMShell5.RDPClient.Enums.ResourceManager;
    }
}
