using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts
{
    /// <summary>
    /// Template for a shell application
    /// </summary>
    /// <remarks>
    /// This is needed to add more than one appliaction of the same type.
    /// </remarks>
    [DataContract(Namespace = "")]
    public class AppTemplate : IExtensibleDataObject
    {
        /// <summary>
        /// Gets or sets the type
        /// </summary>
        [DataMember]
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the template XML
        /// </summary>
        [DataMember]
        public string TemplateXml { get; set; }

        /// <summary>
        /// See <see cref="IExtensibleDataObject.ExtensionData"/>.
        /// </summary>
        [XmlIgnore]
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
