using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts
{
    /// <summary>
    /// Describes a local account on the terminal. Only names and flags are carried; no credentials
    /// are included.
    /// </summary>
    [DataContract]
    public class LocalUserDataContract : IExtensibleDataObject
    {
        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        [DataMember]
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the user comment.
        /// </summary>
        [DataMember]
        public string UserComment { get; set; }

        /// <summary>
        /// Gets or sets whether the user is an winodws admin.
        /// </summary>
        [DataMember]
        public bool IsAdmin { get; set; }

        /// <summary>
        /// See <see cref="IExtensibleDataObject.ExtensionData"/>.
        /// </summary>
        [XmlIgnore]
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
