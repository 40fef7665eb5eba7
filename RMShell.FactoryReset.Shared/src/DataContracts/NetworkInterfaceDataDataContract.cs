/*
 * Wire form of one network interface's configuration for DataContractSerializer: adapter identity,
 * static IPv4 settings, DNS servers and the DHCP flag. The members carry no explicit names, so
 * each property name is its element name on the wire. Renaming a property therefore breaks
 * exchange with the other side, while renaming the class does not, because the contract name is
 * fixed.
 */
using System.Runtime.Serialization;

namespace RMShell.FactoryReset.Shared.DataContracts
{
    /// <summary>
    /// Wire form of NetworkInterfaceDataV2.
    /// </summary>
    [DataContract(Name = "NetworkInterfaceDataDataContract", Namespace = "http://datacontracts.vendor.example/factoryreset/")]
    public class NetworkInterfaceDataDataContract
    {
        [DataMember]
        public string NetworkInterfaceId { get; set; }

        [DataMember]
        public string MacAddress { get; set; }

        [DataMember]
        public string NetworkAdapterName { get; set; }

        [DataMember]
        public string NetworkAdapterDescription { get; set; }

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

        [DataMember]
        public bool Dhcp { get; set; }
    }
}
