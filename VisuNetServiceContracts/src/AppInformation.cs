using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts
{
    /// <summary>
    /// Info about a shell application
    /// </summary>
    [DataContract(Namespace = "")]
    public class AppInformation : IExtensibleDataObject
    {
        /// <summary>
        /// Gets or sets the GUID
        /// </summary>
        [DataMember]
        public string Guid { get; set; }

        /// <summary>
        /// Gets or sets the type
        /// </summary>
        [DataMember]
        public string Type { get; set; }

        /// <summary>
        /// Whether this app is in "standard mode"
        /// </summary>
        [DataMember]
        public bool IsDefault { get; set; }

        /// <summary>
        /// Gets or sets the settings
        /// </summary>
        [DataMember]
        public string SettingsXml { get; set; }

        /// <summary>
        /// Gets or sets the name
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Assembly version
        /// </summary>
        /// <remarks>
        /// Introduced in rev2.5
        /// </remarks>
        [DataMember]
        public string AssemblyVersion { get; set; }

        /// <summary>
        /// See <see cref="IExtensibleDataObject.ExtensionData"/>.
        /// </summary>
        [XmlIgnore]
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
