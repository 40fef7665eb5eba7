using System.Runtime.Serialization;

namespace VisuNetServiceContracts
{
    /// <summary>
    /// A profile type that can be instantiated. SettingsXml holds the defaults that new profiles of
    /// this type start from.
    /// </summary>
    [DataContract]
    public class ProfileTypeInformation : IExtensibleDataObject
    {
        /// <summary>
        /// gets or sets the name
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Type
        /// </summary>
        [DataMember]
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the required RDP session count.
        /// </summary>
        [DataMember]
        public uint RequiredLicense { get; set; }

        /// <summary>
        /// Gets or sets the XML with default settings for this profile type.
        /// </summary>
        [DataMember]
        public string SettingsXml { get; set; }

        /// <summary>
        /// The profiles assembly version
        /// </summary>
        /// <remark>
        /// Introduced in Revision 2.5
        /// </remark>
        [DataMember(IsRequired = false)]
        public string AssemblyVersion { get; set; }

        /// <summary>
        /// See <see cref="IExtensibleDataObject.ExtensionData"/>.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
