using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts
{
    /// <summary>
    /// Info about a shell
    /// </summary>
    [DataContract]
    public class InsecureShellInformation : IExtensibleDataObject
    {
        /// <summary>
        /// Gets or sets the protocol revision
        /// </summary>
        [DataMember]
        public string ProtocolRevision { get; set; }

        /// <summary>
        /// Gets or sets the shell version
        /// </summary>
        [DataMember]
        public string ShellVersion { get; set; }

        /// <summary>
        /// Gets or sets the shell backend version
        /// </summary>
        /// <remarks>
        /// Introduced in rev2.0.
        /// </remarks>
        [DataMember]
        public string ShellBackendVersion { get; set; }

        /// <summary>
        /// See <see cref="IExtensibleDataObject.ExtensionData"/>.
        /// </summary>
        [XmlIgnore]
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
