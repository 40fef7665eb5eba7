/*
 * Describes one RFID reader type by Name and Id; GlobalSettingsDataContract lists these in
 * AvailableRfidReader.
 */
using System.Runtime.Serialization;

namespace VisuNetServiceContracts
{
    [DataContract]
    public class RfidTypeInformation : IExtensibleDataObject
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// See <see cref="IExtensibleDataObject.ExtensionData"/>.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
