using System.Runtime.Serialization;

namespace VisuNetServiceContracts
{
    /// <summary>
    /// This contract uses the empty namespace. Changing it would break peers that expect elements
    /// without a namespace. When Disabled is true, the filter is off.
    /// </summary>
    [DataContract(Namespace = "")]
    public class DialogFilterInformation : IExtensibleDataObject
    {
        /// <summary>
        /// Gets or sets whether the dialog filter should be used
        /// </summary>
        [DataMember]
        public bool Disabled { get; set; }

        /// <summary>
        /// Gets or sets the process filter.
        /// </summary>
        /// <remarks>
        /// Contains a delimited list of processes that will be allowed to create no shell dialogs.
        /// </remarks>
        [DataMember]
        public string Processes { get; set; }

        /// <summary>
        /// Gets or sets the window titles.
        /// </summary>
        /// <remarks>
        /// Contains the titles of the windows which are allowed to create a no shell dialog.
        /// </remarks>
        [DataMember]
        public string WindowTitles { get; set; }

        /// <summary>
        /// See <see cref="IExtensibleDataObject.ExtensionData"/>.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
