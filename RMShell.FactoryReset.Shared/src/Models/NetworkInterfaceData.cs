/*
 * XmlSerializer model of one network interface in the 1.x auto run script file. The XmlElement
 * names fix the file format, so renaming one makes existing scripts read without that value. The
 * properties match NetworkInterfaceDataDataContract field for field, which allows a one-to-one
 * copy between the two. XmlSerializer writes Dhcp as "true" or "false" and throws on other text
 * when reading.
 */
using System;
using System.Xml.Serialization;

namespace RMShell.FactoryReset.Shared.Models
{
    /// <summary>
    /// The network interface configuration of the auto run script 1.x.
    /// </summary>
    [Serializable]
    [XmlRoot("NetworkInterfaceData")]
    public class NetworkInterfaceData
    {
        [XmlElement("NetworkInterfaceId")]
        public string NetworkInterfaceId { get; set; }

        [XmlElement("MacAddress")]
        public string MacAddress { get; set; }

        [XmlElement("NetworkAdapterName")]
        public string NetworkAdapterName { get; set; }

        [XmlElement("NetworkAdapterDescription")]
        public string NetworkAdapterDescription { get; set; }

        [XmlElement("IpAddress")]
        public string IpAddress { get; set; }

        [XmlElement("SubnetMask")]
        public string SubnetMask { get; set; }

        [XmlElement("DefaultGateway")]
        public string DefaultGateway { get; set; }

        [XmlElement("DnsServer")]
        public string DnsServer { get; set; }

        [XmlElement("DhcpDnsServer")]
        public string DhcpDnsServer { get; set; }

        [XmlElement("Dhcp")]
        public bool Dhcp { get; set; }
    }
}
