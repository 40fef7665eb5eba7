/*
 * Configuration snapshot of one network adapter: id, name, description and MAC, then address,
 * subnet mask, gateway and DNS values, plus flags for DHCP and automatic DNS. All addresses are
 * plain strings with no format check here.
 */
using System.Runtime.Serialization;

namespace VisuNetServiceContracts
{
    [DataContract]
    public class NetworkAdapterInformation : IExtensibleDataObject
    {
        /// <summary>
        /// NetworkAdapterOnlineData carries a member with the same name.
        /// </summary>
        [DataMember]
        public string NetworkInterfaceId { get; set; }

        [DataMember]
        public string NetworkAdapterName { get; set; }

        [DataMember]
        public string NetworkAdapterDescription { get; set; }

        [DataMember]
        public string MacAddress { get; set; }

        [DataMember]
        public string IpAddress { get; set; }

        [DataMember]
        public string SubnetMask { get; set; }

        [DataMember]
        public string DefaultGateway { get; set; }

        [DataMember]
        public string DnsServer { get; set; }

        [DataMember]
        public string DhcpDnsServer { get; set; }

        /// <summary>
        /// False means static ip
        /// </summary>
        [DataMember]
        public bool Dhcp { get; set; }

        /// <summary>
        /// Independent of Dhcp, so either flag can be set without the other.
        /// </summary>
        [DataMember]
        public bool AutomaticDNS { get; set; }

        /// <summary>
        /// See <see cref="IExtensibleDataObject.ExtensionData"/>.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
