/*
 * Carries a device's auto-connect settings: a connection UUID with an enable flag and countdown, a
 * backup connection with its own flag and countdown, and retry count and countdown values. The
 * counters are uint, so they cannot go negative.
 */
using System.Runtime.Serialization;

namespace VisuNetServiceContracts
{
    /// <summary>
    /// No Namespace is given here, so the contract uses the default namespace derived from the CLR
    /// namespace, unlike the classes that pass an empty Namespace.
    /// </summary>
    [DataContract]
    public class AutoConnectInformation : IExtensibleDataObject
    {
        ///<inheritdoc/>
        [DataMember]
        public string UUID { get; set; }

        ///<inheritdoc/>
        [DataMember]
        public bool AutoConnectEnabled { get; set; }

        ///<inheritdoc/>
        [DataMember]
        public uint AutoConnectCountDown { get; set; }

        ///<inheritdoc/>
        [DataMember]
        public string BackupConnectionUUID { get; set; }

        ///<inheritdoc/>
        [DataMember]
        public bool BackupConnectionEnabled { get; set; }

        ///<inheritdoc/>
        [DataMember]
        public uint BackupConnectionCountdown { get; set; }

        ///<inheritdoc/>
        [DataMember]
        public uint RetryCount { get; set; }

        ///<inheritdoc/>
        [DataMember]
        public uint RetryCountdown { get; set; }

        ///<inheritdoc/>
        [System.Xml.Serialization.XmlIgnore]
        public ExtensionDataObject ExtensionData { get; set; }
    };
}
