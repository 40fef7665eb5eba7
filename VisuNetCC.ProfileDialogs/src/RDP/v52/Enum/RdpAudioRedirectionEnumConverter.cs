/*
 * Supplies the RDP client Enums ResourceManager to the generic enum localizer base, which does all
 * conversion of RdpAudioRedirectionEnum values.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.RDPClient;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.RDP.v52.Enum
{
    internal class RdpAudioRedirectionEnumConverter : EnumLocalizerTypeConverterBase<RdpAudioRedirectionEnum>
    {
        protected override ResourceManager ResourceManager => Enums.ResourceManager;
    }
}
