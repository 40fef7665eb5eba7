/*
 * Reports whether automatic logon is on and for which user and domain; DeviceOnlineData carries it
 * in its AutoLogon member.
 */
using System.Runtime.Serialization;

namespace VisuNetServiceContracts
{
    /// <summary>
    /// The explicit Name equals the class name, so renaming the class would leave the wire name
    /// unchanged.
    /// </summary>
    [DataContract(Name = "AutoLogonOnlineDataContract")]
    public class AutoLogonOnlineDataContract : IExtensibleDataObject
    {
        [DataMember]
        public bool IsEnabled { get; set; }

        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public string Domain { get; set; }

        /// <summary>
        /// See <see cref="IExtensibleDataObject.ExtensionData"/>.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
