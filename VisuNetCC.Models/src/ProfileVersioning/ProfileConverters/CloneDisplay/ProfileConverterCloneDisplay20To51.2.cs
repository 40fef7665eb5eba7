/*
 * Moves a profile between versions 2.0 and 5.1 by adding or removing one grouped STClientSettings
 * element. Upgrade builds the group directly and appends it to the inherited XElement instead of
 * using AddXElement. Downgrade removes the group by name in one call.
 */
using System;
using System.Xml.Linq;

using VisuNetCC.Infrastructure;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.CloneDisplay
{
    internal class ProfileConverterCloneDisplay20To51 : ProfileConverterBase
    {
        public override Version ConvertsFromVersion
        {
            get { return new Version(2, 0); }
        }

        public override Version ConvertsToVersion
        {
            get { return new Version(5, 1); }
        }

        public override VisuNetServiceContracts.ProfileInformation Upgrade(VisuNetServiceContracts.ProfileInformation profileInformation)
        {
            // The defaults are: tunnel off, an empty remote server element, remote port 22314,
            // local port 23314, local port range 500, default certificate allowed, and name
            // mismatch and chain errors not ignored.
            XElement.Add(new XElement("STClientSettings",
                                        new XElement("SecureTunnelEnable", false),
                                        new XElement("SecureTunnelRemoteServer"),
                                        new XElement("SecureTunnelRemotePort", 22314),
                                        new XElement("SecureTunnelLocalPort", 23314),
                                        new XElement("SecureTunnelLocalPortRange", 500),
                                        new XElement("SecureTunnelCertificateAllowDefault", true),
                                        new XElement("SecureTunnelCertificateIgnoreNameMismatch", false),
                                        new XElement("SecureTunnelCertificateIgnoreChainError", false)));

            // The profile instance is returned as given; only the inherited element tree was
            // changed.
            return profileInformation;
        }

        public override VisuNetServiceContracts.ProfileInformation Downgrade(VisuNetServiceContracts.ProfileInformation profileInformation)
        {
            // Removing the parent element takes all eight child settings with it, so they need no
            // separate calls.
            RemoveXElement("STClientSettings");

            return profileInformation;
        }
    }
}
