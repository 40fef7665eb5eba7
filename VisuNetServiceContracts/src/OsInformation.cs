/*
 * Operating system identity reported in DeviceOnlineData.OsInformation, held as four strings.
 */
using System.Runtime.Serialization;

namespace VisuNetServiceContracts
{
    [DataContract]
    public class OsInformation : IExtensibleDataObject
    {
        [DataMember]
        public string ProductName { get; set; }

        [DataMember]
        public string ReleaseId { get; set; }

        [DataMember]
        public string CurrentBuildNumber { get; set; }

        /// <summary>
        /// Stored as text, like the build number, so its value is passed on without numeric
        /// parsing.
        /// </summary>
        [DataMember]
        public string UBR { get; set; }

        /// <summary>
        /// See <see cref="IExtensibleDataObject.ExtensionData"/>.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
