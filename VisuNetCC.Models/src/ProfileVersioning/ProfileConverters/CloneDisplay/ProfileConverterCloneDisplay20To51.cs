/*
 * Converts CloneDisplay profiles between 2.0 and 5.1. Upgrade appends one STClientSettings element
 * holding eight children with default values: tunnel disabled, an empty remote server, ports 22314
 * and 23314, a local port range of 500, default certificates allowed, and both Ignore flags false.
 * Downgrade removes STClientSettings and everything under it, so the tunnel settings do not
 * survive a downgrade.
 */
using System;
using System.Xml.Linq;

using VisuNetServiceContracts;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.CloneDisplay
{
    internal class ProfileConverterCloneDisplay20To51 : ProfileConverterBase
	{
		public override Version ConvertsFromVersion
		{
			get
			{
				return new Version(2, 0);
			}
		}

		public override Version ConvertsToVersion
		{
			get
			{
                return new Version(5, 1);
            }
		}

		public override ProfileInformation Upgrade(ProfileInformation profileInformation)
		{
            XElement.Add(new XElement("STClientSettings",
                new XElement("SecureTunnelEnable", false),
                new XElement("SecureTunnelRemoteServer"),
                new XElement("SecureTunnelRemotePort", 22314),
                new XElement("SecureTunnelLocalPort", 23314),
                new XElement("SecureTunnelLocalPortRange", 500),
                new XElement("SecureTunnelCertificateAllowDefault", true),
                new XElement("SecureTunnelCertificateIgnoreNameMismatch", false),
                new XElement("SecureTunnelCertificateIgnoreChainError", false)));
            return profileInformation;
		}

		public override ProfileInformation Downgrade(ProfileInformation profileInformation)
		{
            RemoveXElement("STClientSettings");
            return profileInformation;
		}
	}
}
