/*
 * Describes one network adapter's configuration for XML serialization and copies it field by field
 * to and from NetworkInterfaceData and NetworkInterfaceDataDataContract. Each static converter
 * builds a new object and assigns all ten properties, so a newly added property must go into all
 * four converters or it is dropped on conversion. The converters dereference their argument
 * without a null check, so a null array element throws NullReferenceException. AutoRunScriptV2
 * passes them to Select to convert its NetworkInterfaceDatas arrays.
 */
using RMShell.FactoryReset.Shared.DataContracts;
using System;
using System.Xml.Serialization;

namespace RMShell.FactoryReset.Shared.Models.AutoRunScriptV2
{
    /// <summary>
    /// Implements the Network Interface Configuration.
    /// </summary>
    [Serializable]
    [XmlRoot("NetworkInterfaceData")]
    public class NetworkInterfaceDataV2
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create instances while
        /// deserializing.
        /// </summary>
        public NetworkInterfaceDataV2()
        {

        }

        /// <summary>
        /// Used with Select in AutoRunScriptV2.ConvertAutoRunScriptToAutoRunScriptV2 to map the
        /// older script's interface list; the string values are shared by reference and Dhcp is
        /// copied by value.
        /// </summary>
        public static NetworkInterfaceDataV2 ConvertNetworkInterfaceDataToNetworkInterfaceDataV2(NetworkInterfaceData networkInterfaceData)
        {
            return new NetworkInterfaceDataV2
            {
                NetworkInterfaceId = networkInterfaceData.NetworkInterfaceId,
                MacAddress = networkInterfaceData.MacAddress,
                NetworkAdapterName = networkInterfaceData.NetworkAdapterName,
                NetworkAdapterDescription = networkInterfaceData.NetworkAdapterDescription,
                IpAddress = networkInterfaceData.IpAddress,
                SubnetMask = networkInterfaceData.SubnetMask,
                DefaultGateway = networkInterfaceData.DefaultGateway,
                DnsServer = networkInterfaceData.DnsServer,
                DhcpDnsServer = networkInterfaceData.DhcpDnsServer,
                Dhcp = networkInterfaceData.Dhcp
            };
        }

        /// <summary>
        /// Inverse of the converter above, used by ConvertAutoRunScriptV2ToAutoRunScript; a round
        /// trip through both gives back equal values for all ten properties.
        /// </summary>
        public static NetworkInterfaceData ConvertNetworkInterfaceDataV2ToNetworkInterfaceData(NetworkInterfaceDataV2 networkInterfaceDataV2)
        {
            return new NetworkInterfaceData
            {
                NetworkInterfaceId = networkInterfaceDataV2.NetworkInterfaceId,
                MacAddress = networkInterfaceDataV2.MacAddress,
                NetworkAdapterName = networkInterfaceDataV2.NetworkAdapterName,
                NetworkAdapterDescription = networkInterfaceDataV2.NetworkAdapterDescription,
                IpAddress = networkInterfaceDataV2.IpAddress,
                SubnetMask = networkInterfaceDataV2.SubnetMask,
                DefaultGateway = networkInterfaceDataV2.DefaultGateway,
                DnsServer = networkInterfaceDataV2.DnsServer,
                DhcpDnsServer = networkInterfaceDataV2.DhcpDnsServer,
                Dhcp = networkInterfaceDataV2.Dhcp
            };
        }

        /// <summary>
        /// Feeds ConvertAutoRunScriptDataContractToAutoRunScriptV2, where the method group is
        /// passed straight to Select.
        /// </summary>
        public static NetworkInterfaceDataV2 ConvertNetworkInterfaceDataDataContractToNetworkInterfaceDataV2(NetworkInterfaceDataDataContract networkInterfaceDataDataContract)
        {
            return new NetworkInterfaceDataV2
            {
                NetworkInterfaceId = networkInterfaceDataDataContract.NetworkInterfaceId,
                MacAddress = networkInterfaceDataDataContract.MacAddress,
                NetworkAdapterName = networkInterfaceDataDataContract.NetworkAdapterName,
                NetworkAdapterDescription = networkInterfaceDataDataContract.NetworkAdapterDescription,
                IpAddress = networkInterfaceDataDataContract.IpAddress,
                SubnetMask = networkInterfaceDataDataContract.SubnetMask,
                DefaultGateway = networkInterfaceDataDataContract.DefaultGateway,
                DnsServer = networkInterfaceDataDataContract.DnsServer,
                DhcpDnsServer = networkInterfaceDataDataContract.DhcpDnsServer,
                Dhcp = networkInterfaceDataDataContract.Dhcp
            };
        }

        /// <summary>
        /// Inverse of the data-contract converter above, used by
        /// ConvertAutoRunScriptV2ToAutoRunScriptDataContract.
        /// </summary>
        public static NetworkInterfaceDataDataContract ConvertNetworkInterfaceDataV2ToNetworkInterfaceDataDataContract(NetworkInterfaceDataV2 networkInterfaceV2)
        {
            return new NetworkInterfaceDataDataContract
            {
                NetworkInterfaceId = networkInterfaceV2.NetworkInterfaceId,
                MacAddress = networkInterfaceV2.MacAddress,
                NetworkAdapterName = networkInterfaceV2.NetworkAdapterName,
                NetworkAdapterDescription = networkInterfaceV2.NetworkAdapterDescription,
                IpAddress = networkInterfaceV2.IpAddress,
                SubnetMask = networkInterfaceV2.SubnetMask,
                DefaultGateway = networkInterfaceV2.DefaultGateway,
                DnsServer = networkInterfaceV2.DnsServer,
                DhcpDnsServer = networkInterfaceV2.DhcpDnsServer,
                Dhcp = networkInterfaceV2.Dhcp
            };
        }

        /// <summary>
        /// The NetworkAdapterId represents the NetworkInterfaceId Index under Windows 10.
        /// </summary>
        [XmlElement("NetworkInterfaceId")]
        public string NetworkInterfaceId { get; set; }

        /// <summary>
        /// Each XmlElement name matches its property name; renaming a property in code leaves the
        /// XML element name unchanged, but editing the attribute string changes the serialized
        /// format.
        /// </summary>
        [XmlElement("MacAddress")]
        public string MacAddress { get; set; }

        [XmlElement("NetworkAdapterName")]
        public string NetworkAdapterName { get; set; }

        [XmlElement("NetworkAdapterDescription")]
        public string NetworkAdapterDescription { get; set; }

        /// <summary>
        /// The string properties here have no initializer, unlike those in
        /// NetworkShareParametersV2, so they stay null until set, and XmlSerializer leaves null
        /// strings out of the output.
        /// </summary>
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

        /// <summary>
        /// A missing Dhcp element deserializes as false, the bool default.
        /// </summary>
        [XmlElement("Dhcp")]
        public bool Dhcp { get; set; }
    }
}
