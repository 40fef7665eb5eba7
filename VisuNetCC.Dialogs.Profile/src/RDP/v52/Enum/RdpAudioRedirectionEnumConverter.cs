/*
 * Subclasses EnumLocalizerTypeConverterBase for RdpAudioRedirectionEnum, returning the RDPClient
 * Enums resource manager as the ResourceManager the base class reads.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.RDPClient;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.Dialogs.Profile.RDP.v52.Enum
{
    internal class RdpAudioRedirectionEnumConverter : EnumLocalizerTypeConverterBase<RdpAudioRedirectionEnum>
    {
        protected override ResourceManager ResourceManager
        {
            get { return Enums.ResourceManager; }
        }
    }
}
