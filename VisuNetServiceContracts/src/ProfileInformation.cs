using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts
{
    /// <summary>
    /// A configured profile instance. Guid identifies it, and ProfileStateDataContract entries
    /// refer to it by that value.
    /// </summary>
    [DataContract]
    public class ProfileInformation : IExtensibleDataObject
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or set the GUID.
        /// </summary>
        [DataMember]
        public string Guid { get; set; }

        /// <summary>
        /// Gets or sets the Type.
        /// </summary>
        [DataMember]
        public string Type { get; set; }

        /// <summary>
        /// The profiles assembly version
        /// </summary>
        /// <remark>
        /// Introduced in Revision 2.5
        /// </remark>
        [DataMember(IsRequired = false)]
        public string AssemblyVersion { get; set; }

        /// <summary>
        /// Gets or sets the profile settings.
        /// </summary>
        [DataMember]
        public string SettingsXml { get; set; }

        /// <summary>
        /// Used for display. It returns null when Name is unset.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
        /// <summary>
        /// See <see cref="IExtensibleDataObject.ExtensionData"/>.
        /// </summary>
        [XmlIgnore]
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
