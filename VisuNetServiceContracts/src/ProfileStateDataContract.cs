/*
 * Pairs a profile Guid string with its ProfileStateEnum; DeviceOnlineData sends an array of these
 * in ProfileStates.
 */
using System.Runtime.Serialization;

namespace VisuNetServiceContracts
{
    [DataContract]
    public class ProfileStateDataContract : IExtensibleDataObject
    {
        /// <summary>
        /// A string, not System.Guid, so its format is not checked during deserialization.
        /// </summary>
        [DataMember]
        public string Guid { get; set; }

        [DataMember]
        public ProfileStateEnum ProfileState { get; set; }

        /// <summary>
        /// See <see cref="IExtensibleDataObject.ExtensionData"/>.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
