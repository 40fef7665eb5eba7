using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using VisuNetServiceContracts.DataContracts;
using VisuNetServiceContracts.DataTypes;

namespace VisuNetServiceContracts
{
    /// <summary>
    /// This is the status snapshot a terminal reports to the management service. Several members
    /// carry large or nested payloads, such as the screenshot bytes and per-adapter and per-profile
    /// arrays, so an instance can be sizeable on the wire.
    /// </summary>
    [DataContract]
    public class DeviceOnlineData:IExtensibleDataObject
    {

        /// <summary>
        /// Gets or sets the device description.
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the shell version.
        /// </summary>
        [DataMember]
        public string ShellVersion { get; set; }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        [DataMember]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the current user.
        /// </summary>
        [DataMember]
        public UserEnum CurrentUser { get; set; }

        /// <summary>
        /// Gets or sets a screenshot of the devices screen.
        /// </summary>
        [DataMember]
        public byte[] Screenshot { get; set; }

        [DataMember]
        public NetworkAdapterOnlineData[] NetworkAdaptersOnlineData { get; set; }

        [DataMember]
        public ProfileStateDataContract[] ProfileStates { get; set; }

        [DataMember]
        public LocalInputState LocalInputState { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the remote desktop sharing for the device is enabled.
        /// </summary>
        [DataMember]
        public bool DesktopSharingEnabled { get; set; }

        [DataMember]
        public byte[] DesktopSharingPassword { get; set; }

        /// <summary>
        /// The terminal's current maintenance-mode state, reported alongside the rest of the
        /// status.
        /// </summary>
        [DataMember]
        public MaintenanceModeServiceState MaintenanceModeState { get; set; }

        [DataMember]
        public string[] LicenseKeys { get; set; }

        [DataMember]
        public UnifiedWriteFilterOnlineDataContract UnifiedWriteFilterOnlineData { get; set; }

        [DataMember]
        public string ImageVersion { get; set; }

        [DataMember]
        public string FactoryResetVersion { get; set; }

        [DataMember]
        public bool SecureTunnelServiceEnabled { get; set; }

        [DataMember]
        public int SecureTunnelRemotePort { get; set; }

        [DataMember]
        public string ImageDescription { get; set; }

        [DataMember]
        public PerformanceDataContract PerformanceData { get; set; }

        /// <summary>
        /// Gets or sets the backend mode value
        /// </summary>
        [DataMember(Name = "BackendMode"), DefaultValue(1)]
        public int BackendModeValue
        {
            // The initializer only applies when code calls the constructor. DataContractSerializer
            // builds instances without running it, so a message that omits BackendMode yields 0
            // here, not 1.
            get; set;
        } = 1;

        /// <summary>
        /// Only the raw int travels on the wire. This typed view is computed locally, so an unknown
        /// value from a newer peer is preserved in BackendModeValue instead of failing
        /// deserialization.
        /// </summary>
        [IgnoreDataMember]
        public BackendModeEnum BackendMode
        {
            get
            {
                // Any value that is not a defined member maps to Normal. For example, 0 from an
                // omitted element, or a value added by a newer peer, both read as Normal.
                return Enum.IsDefined(typeof(BackendModeEnum), BackendModeValue)
                    ? (BackendModeEnum)BackendModeValue
                    : BackendModeEnum.Normal;
            }
            set
            {
                // The enum is stored as its int value with no check. Setting an undefined cast
                // value is stored as-is, but reads back as Normal.
                BackendModeValue = (int)value;
            }
        }

        [DataMember]
        public CleanupStatusOnlineDataEnum CleanupStatus { get; set; }

        [DataMember]
        public OsInformation OsInformation { get; set; }

        [DataMember]
        public DisplayDataContract DisplayData { get; set; }

        [DataMember]
        public AutoLogonOnlineDataContract AutoLogon { get; set; }

        /// <summary>
        /// See <see cref="IExtensibleDataObject.ExtensionData"/>.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
