/*
 * Live state of one adapter, sent in DeviceOnlineData.NetworkAdaptersOnlineData: its id, name,
 * current IP address and operational status.
 */
using System.Net.NetworkInformation;
using System.Runtime.Serialization;

namespace VisuNetServiceContracts
{
    [DataContract]
    public class NetworkAdapterOnlineData : IExtensibleDataObject
    {
        [DataMember]
        public string NetworkInterfaceId { get; set; }

        [DataMember]
        public string NetworkAdapterName { get; set; }

        [DataMember]
        public string CurrentIpAddress { get; set; }

        /// <summary>
        /// This System.Net.NetworkInformation enum is serialized by member name, such as Up or
        /// Down.
        /// </summary>
        [DataMember]
        public OperationalStatus OperationalStatus { get; set; }
    
        /// <summary>
        /// See <see cref="IExtensibleDataObject.ExtensionData"/>.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
