/*
 * Holds one device's settings and status as a flat set of public properties, each tagged with a
 * DataAnnotations Display attribute that gives a caption, a group and, on most properties, an
 * order. The class has no methods or logic of its own. Callers fill and read it through the
 * getters and setters, and anything that needs captions or grouping must read the attributes by
 * reflection. Related values are flattened into prefixed properties. Repeated blocks such as
 * network adapters, profiles and license keys are fixed numbered copies rather than collections.
 * Every value-type property is nullable, so an unset value reads as null rather than zero or
 * false, except six booleans that start as true.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetServiceContracts.DataTypes;

namespace VisuNetCC.Models.ProjectExport
{
    /// <summary>
    /// Most properties set Order = -1, but a few leave it unset, such as the device name, group
    /// name, serial number and the first two adapters' IP addresses. For those,
    /// DisplayAttribute.GetOrder returns null, while reading the Order property directly throws.
    /// Code that sorts or filters by order must therefore use GetOrder and handle null.
    /// </summary>
    public class ExportDeviceModel
    {
        #region "Project Data"
        /// <summary>
        /// This is nullable, so an instance with no identifier assigned reads null instead of 0.
        /// </summary>
        [Display(Name = "Device Id", GroupName = "Project Data", Order = -1)]
        public int? ProjectData_Id { get; set; }
        /// <summary>
        /// Order is left unset here and on ProjectData_GroupName, so these two differ in order
        /// metadata from the -1 fields around them.
        /// </summary>
        [Display(Name = "Device Name", GroupName = "Project Data")]
        public string ProjectData_Name { get; set; }
        [Display(Name = "Group Name", GroupName = "Project Data")]
        public string ProjectData_GroupName { get; set; }
        /// <summary>
        /// This has three states: true, false, or null when nothing was assigned.
        /// </summary>
        [Display(Name = "Flag 'Changes not uploaded'", GroupName = "Project Data", Order = -1)]
        public bool? ProjectData_IsDirty { get; set; }
        /// <summary>
        /// Versions are kept as plain text with no parsing. If they are compared as strings, "10.2"
        /// sorts before "9.1" because characters, not numbers, are compared.
        /// </summary>
        [Display(Name = "Last Service Version", GroupName = "Project Data", Order = -1)]
        public string ProjectData_LastServiceVersion { get; set; }
        [Display(Name = "Last Shell Version", GroupName = "Project Data", Order = -1)]
        public string ProjectData_LastShellVersion { get; set; }
        [Display(Name = "Updated Service Version", GroupName = "Project Data", Order = -1)]
        public string ProjectData_UpdatedServiceVersion { get; set; }
        /// <summary>
        /// This is nullable, so an unset time reads null rather than the DateTime default value.
        /// </summary>
        [Display(Name = "Last Synchronization Time", GroupName = "Project Data", Order = -1)]
        public DateTime? ProjectData_LastSynchronizationTime { get; set; }
        #endregion

        #region "Communication"
        /// <summary>
        /// The host and port are separate properties. No Range or other validation attribute is
        /// applied, so the int? port accepts negatives and values above 65535.
        /// </summary>
        [Display(Name = "Host Name", GroupName = "Communication", Order = -1)]
        public string Communication_HostName { get; set; }
        [Display(Name = "Port", GroupName = "Communication", Order = -1)]
        public int? Communication_Port { get; set; }
        /// <summary>
        /// This is a nullable value type from another namespace. Null here means no status was
        /// assigned, which is distinct from any of its members.
        /// </summary>
        [Display(Name = "Status", GroupName = "Communication", Order = -1)]
        public ConnectionStatus? Communication_Status { get; set; }
        /// <summary>
        /// The caption shown through Display is its own text and is not derived from the property
        /// name.
        /// </summary>
        [Display(Name = "Flag 'Never Show Certificate Waring again'", GroupName = "Communication", Order = -1)]
        public bool? Communication_NeverShowCertificateWarningAgain { get; set; }
        [Display(Name = "Last Connection Message", GroupName = "Communication", Order = -1)]
        public string Communication_LastConnectionMessage { get; set; }
        /// <summary>
        /// This is nullable like the other enum-typed properties, so null means no mode was
        /// assigned.
        /// </summary>
        [Display(Name = "Authentication Mode", GroupName = "Communication", Order = -1)]
        public AuthenticationModeEnum? Communication_AuthenticationMode { get; set; }
        /// <summary>
        /// This stores only a user name string; this class holds no matching password property.
        /// </summary>
        [Display(Name = "Windows User Name for Communication", GroupName = "Communication", Order = -1)]
        public string Communication_WindowsUserName { get; set; }
        #endregion

        #region "SmartScreenSaver"
        /// <summary>
        /// Because this is a double?, fractional minutes fit. For example, 0.5 holds half a minute.
        /// </summary>
        [Display(Name = "Timeout in minutes", GroupName = "Smart Screen Saver", Order = -1)]
        public double? SmartScreenSaver_PrevisTimeoutMinutes { get; set; }
        /// <summary>
        /// Because this is a uint?, negative values cannot be stored. The range is 0 to 4294967295,
        /// or null.
        /// </summary>
        [Display(Name = "Contrast", GroupName = "Smart Screen Saver", Order = -1)]
        public uint? SmartScreenSaver_PrevisContrast { get; set; }
        [Display(Name = "Enabled on startup", GroupName = "Smart Screen Saver", Order = -1)]
        public bool? SmartScreenSaver_PrevisEnableAtStart { get; set; }
        #endregion

        #region "DeviceInfo"
        /// <summary>
        /// In this group, the serial number, computer name and description, shell and image
        /// versions, image description and factory reset version leave Order unset. The three shell
        /// product/backend fields and the backend mode set -1.
        /// </summary>
        [Display(Name = "Serial Number", GroupName = "Device Info")]
        public string DeviceInfo_SerialNumber { get; set; }
        [Display(Name = "Computer Name", GroupName = "Device Info")]
        public string DeviceInfo_ComputerName { get; set; }
        [Display(Name = "Computer Description", GroupName = "Device Info")]
        public string DeviceInfo_ComputerDescription { get; set; }
        [Display(Name = "RM Shell Version", GroupName = "Device Info")]
        public string DeviceInfo_ShellVersion { get; set; }
        [Display(Name = "RM Image Version", GroupName = "Device Info")]
        public string DeviceInfo_ImageVersion { get; set; }
        [Display(Name = "RM Image Description", GroupName = "Device Info")]
        public string DeviceInfo_ImageDescription { get; set; }
        [Display(Name = "RM Shell Product Version", GroupName = "Device Info", Order = -1)]
        public string DeviceInfo_ShellProductVersion { get; set; }
        [Display(Name = "RM Shell Backend Version", GroupName = "Device Info", Order = -1)]
        public string DeviceInfo_ShellBackendVersion { get; set; }
        [Display(Name = "RM Shell Backend Product Version", GroupName = "Device Info", Order = -1)]
        public string DeviceInfo_ShellBackendProductVersion { get; set; }
        [Display(Name = "Factory Reset Version", GroupName = "Device Info")]
        public string DeviceInfo_FactoryResetVersion { get; set; }
        /// <summary>
        /// This is a nullable value type from another namespace; null means it was not assigned.
        /// </summary>
        [Display(Name = "Current Backend Mode", GroupName = "Device Info", Order = -1)]
        public BackendModeEnum? DeviceInfo_BackendMode { get; set; }
        #endregion

        #region "Proxy"
        /// <summary>
        /// Each proxy address is a string with its port held in a separate uint? property further
        /// down. Nothing links the two, so a server can be set without a port or the reverse.
        /// </summary>
        [Display(Name = "Server", GroupName = "Proxy", Order = -1)]
        public string Proxy_Server { get; set; }
        [Display(Name = "Override", GroupName = "Proxy", Order = -1)]
        public string Proxy_Override { get; set; }
        [Display(Name = "Enabled", GroupName = "Proxy", Order = -1)]
        public bool? Proxy_Enabled { get; set; }
        [Display(Name = "Http", GroupName = "Proxy", Order = -1)]
        public string Proxy_Http { get; set; }
        [Display(Name = "Https", GroupName = "Proxy", Order = -1)]
        public string Proxy_Https { get; set; }
        [Display(Name = "Ftp", GroupName = "Proxy", Order = -1)]
        public string Proxy_Ftp { get; set; }
        [Display(Name = "Socks", GroupName = "Proxy", Order = -1)]
        public string Proxy_Socks { get; set; }
        /// <summary>
        /// The initializer makes a new instance start at true instead of null. Null can still be
        /// assigned later, and a reader cannot tell an explicit true from this initial one.
        /// </summary>
        [Display(Name = "Load Settings on Shell Start", GroupName = "Proxy", Order = -1)]
        public bool? Proxy_LoadSettingsOnShellStart { get; set; } = true;
        [Display(Name = "One for all Enabled", GroupName = "Proxy", Order = -1)]
        public bool? Proxy_OneForAllEnabled { get; set; }
        /// <summary>
        /// The proxy ports are uint?, while Communication_Port and the Secure Tunnel ports are
        /// int?. Negative values fit only in the latter.
        /// </summary>
        [Display(Name = "Server Port", GroupName = "Proxy", Order = -1)]
        public uint? Proxy_ServerPort { get; set; }
        [Display(Name = "Http Port", GroupName = "Proxy", Order = -1)]
        public uint? Proxy_HttpPort { get; set; }
        [Display(Name = "Https Port", GroupName = "Proxy", Order = -1)]
        public uint? Proxy_HttpsPort { get; set; }
        [Display(Name = "Ftp Port", GroupName = "Proxy", Order = -1)]
        public uint? Proxy_FtpPort { get; set; }
        [Display(Name = "Socks Port", GroupName = "Proxy", Order = -1)]
        public uint? Proxy_SocksPort { get; set; }
        [Display(Name = "Ignore Localhost enabled", GroupName = "Proxy", Order = -1)]
        public bool? Proxy_IgnoreLocalhostEnabled { get; set; }
        #endregion

        #region "Mouse"
        /// <summary>
        /// Mouse values are plain int? with no unit stated in code. A null means the value was not
        /// assigned, not zero.
        /// </summary>
        [Display(Name = "Cursor Speed", GroupName = "Mouse", Order = -1)]
        public int? Mouse_CursorSpeed { get; set; }
        [Display(Name = "Double Click Time", GroupName = "Mouse", Order = -1)]
        public int? Mouse_DoubleClickTime { get; set; }
        [Display(Name = "Swap Right/Left Button Enabled", GroupName = "Mouse", Order = -1)]
        public bool? Mouse_IsSwapRightLeftButtonsEnabled { get; set; }
        [Display(Name = "Vanished Enabled", GroupName = "Mouse", Order = -1)]
        public bool? Mouse_IsVanishEnabled { get; set; }
        [Display(Name = "Sonar Enabled", GroupName = "Mouse", Order = -1)]
        public bool? Mouse_IsSonarEnabled { get; set; }
        /// <summary>
        /// This starts true through its initializer, like the proxy and keyboard counterparts. A
        /// freshly built instance therefore reports these three load flags as true before anything
        /// is copied in.
        /// </summary>
        [Display(Name = "Load Settings On Shell Start", GroupName = "Mouse", Order = -1)]
        public bool? Mouse_LoadSettingsOnShellStart { get; set; } = true;
        #endregion

        #region "Keyboard"
        /// <summary>
        /// Keyboard delay, rate and blink rate are int? with no unit stated in code.
        /// </summary>
        [Display(Name = "Repeat Delay", GroupName = "Keyboard", Order = -1)]
        public int? Keyboard_RepeatDelay { get; set; }
        [Display(Name = "Repeat Rate", GroupName = "Keyboard", Order = -1)]
        public int? Keyboard_RepeatRate { get; set; }
        [Display(Name = "Blink Rate", GroupName = "Keyboard", Order = -1)]
        public int? Keyboard_CursorBlinkRate { get; set; }
        [Display(Name = "Cursor Blink Enabled", GroupName = "Keyboard", Order = -1)]
        public bool? Keyboard_EnableCursorBlink { get; set; }
        /// <summary>
        /// This starts true through its initializer rather than null.
        /// </summary>
        [Display(Name = "Load Settings On Shell Start", GroupName = "Keyboard", Order = -1)]
        public bool? Keyboard_LoadSettingsOnShellStart { get; set; } = true;
        #endregion

        #region "VisuNetCC"
        /// <summary>
        /// The timeouts are int? values whose unit the code does not state. Only the clock-skew
        /// property names its unit.
        /// </summary>
        [Display(Name = "Open/Close Timeout", GroupName = "VisuNet CC", Order = -1)]
        public int? VisuNetCC_OpenCloseTimeout { get; set; }
        [Display(Name = "TCP Send Timeout", GroupName = "VisuNet CC", Order = -1)]
        public int? VisuNetCC_TcpSendTimeout { get; set; }
        [Display(Name = "TCP Receive Timeout", GroupName = "VisuNet CC", Order = -1)]
        public int? VisuNetCC_TcpReceiveTimeout { get; set; }
        [Display(Name = "Mex Send Receive Timeout", GroupName = "VisuNet CC", Order = -1)]
        public int? VisuNetCC_MexSendReceiveTimeout { get; set; }
        /// <summary>
        /// The caption states minutes, so a value of 5 means a five-minute allowed difference.
        /// </summary>
        [Display(Name = "Max Time Difference in minutes", GroupName = "VisuNet CC", Order = -1)]
        public int? VisuNetCC_MaxClockSkewMinutes { get; set; }
        [Display(Name = "Credential Cache Expiration", GroupName = "VisuNet CC", Order = -1)]
        public int? VisuNetCC_CredentialCacheExpiration { get; set; }
        /// <summary>
        /// This has no initializer, so it starts null. SecureTunnel_UseDefaultCertificate starts
        /// true instead.
        /// </summary>
        [Display(Name = "Use Default Certificate", GroupName = "VisuNet CC", Order = -1)]
        public bool? VisuNetCC_UseDefaultCertificate { get; set; }
        /// <summary>
        /// StoreName and StoreLocation come from System.Security.Cryptography.X509Certificates,
        /// which is why that namespace is imported. Holding the enum types keeps values tied to
        /// named store members.
        /// </summary>
        [Display(Name = "Certificate Store Name", GroupName = "VisuNet CC", Order = -1)]
        public StoreName? VisuNetCC_CertificateStoreName { get; set; }
        [Display(Name = "Certificate Store Location", GroupName = "VisuNet CC", Order = -1)]
        public StoreLocation? VisuNetCC_CertificateStoreLocation { get; set; }
        /// <summary>
        /// The thumbprint is free text with no format check.
        /// </summary>
        [Display(Name = "Certificate Thumbprint", GroupName = "VisuNet CC", Order = -1)]
        public string VisuNetCC_CertificateThumbprint { get; set; }
        #endregion

        #region "Nic 1"
        /// <summary>
        /// The three adapter blocks have identical property sets, differing only in prefix and
        /// GroupName. A fourth adapter has no slot, and adding one means adding another full block
        /// with its own attributes.
        /// </summary>
        [Display(Name = "Interface ID", GroupName = "NIC 1", Order = -1)]
        public string NIC1_NetworkInterfaceId { get; set; }
        [Display(Name = "Adapter Name", GroupName = "NIC 1", Order = -1)]
        public string NIC1_NetworkAdapterName { get; set; }
        [Display(Name = "Adapter Description", GroupName = "NIC 1", Order = -1)]
        public string NIC1_NetworkAdapterDescription { get; set; }
        [Display(Name = "MAC Address", GroupName = "NIC 1", Order = -1)]
        public string NIC1_MacAddress { get; set; }
        /// <summary>
        /// Only this property in the NIC 1 group leaves Order unset, so GetOrder returns null here
        /// and -1 for the others.
        /// </summary>
        [Display(Name = "IP Address", GroupName = "NIC 1")]
        public string NIC1_IpAddress { get; set; }
        [Display(Name = "Subnet Mask", GroupName = "NIC 1", Order = -1)]
        public string NIC1_SubnetMask { get; set; }
        [Display(Name = "Default Gateway", GroupName = "NIC 1", Order = -1)]
        public string NIC1_DefaultGateway { get; set; }
        [Display(Name = "DNS Server", GroupName = "NIC 1", Order = -1)]
        public string NIC1_DnsServer { get; set; }
        [Display(Name = "DHCP DNS Server", GroupName = "NIC 1", Order = -1)]
        public string NIC1_DhcpDnsServer { get; set; }
        /// <summary>
        /// DHCP and automatic DNS are nullable booleans, so null means unknown or unassigned rather
        /// than disabled.
        /// </summary>
        [Display(Name = "DHCP Enabled", GroupName = "NIC 1", Order = -1)]
        public bool? NIC1_Dhcp { get; set; }
        [Display(Name = "Automatic DNS Enabled", GroupName = "NIC 1", Order = -1)]
        public bool? NIC1_AutomaticDNS { get; set; }
        #endregion

        #region "Nic 2"
        [Display(Name = "Interface ID", GroupName = "NIC 2", Order = -1)]
        public string NIC2_NetworkInterfaceId { get; set; }
        [Display(Name = "Adapter Name", GroupName = "NIC 2", Order = -1)]
        public string NIC2_NetworkAdapterName { get; set; }
        [Display(Name = "Adapter Description", GroupName = "NIC 2", Order = -1)]
        public string NIC2_NetworkAdapterDescription { get; set; }
        [Display(Name = "MAC Address", GroupName = "NIC 2", Order = -1)]
        public string NIC2_MacAddress { get; set; }
        /// <summary>
        /// As in NIC 1, the IP address is the only NIC 2 property without an Order.
        /// </summary>
        [Display(Name = "IP Address", GroupName = "NIC 2")]
        public string NIC2_IpAddress { get; set; }
        [Display(Name = "Subnet Mask", GroupName = "NIC 2", Order = -1)]
        public string NIC2_SubnetMask { get; set; }
        [Display(Name = "Default Gateway", GroupName = "NIC 2", Order = -1)]
        public string NIC2_DefaultGateway { get; set; }
        [Display(Name = "DNS Server", GroupName = "NIC 2", Order = -1)]
        public string NIC2_DnsServer { get; set; }
        [Display(Name = "DHCP DNS Server", GroupName = "NIC 2", Order = -1)]
        public string NIC2_DhcpDnsServer { get; set; }
        [Display(Name = "DHCP Enabled", GroupName = "NIC 2", Order = -1)]
        public bool? NIC2_Dhcp { get; set; }
        [Display(Name = "Automatic DNS Enabled", GroupName = "NIC 2", Order = -1)]
        public bool? NIC2_AutomaticDNS { get; set; }
        #endregion

        #region "Nic 3"
        [Display(Name = "Interface ID", GroupName = "NIC 3", Order = -1)]
        public string NIC3_NetworkInterfaceId { get; set; }
        [Display(Name = "Adapter Name", GroupName = "NIC 3", Order = -1)]
        public string NIC3_NetworkAdapterName { get; set; }
        [Display(Name = "Adapter Description", GroupName = "NIC 3", Order = -1)]
        public string NIC3_NetworkAdapterDescription { get; set; }
        [Display(Name = "MAC Address", GroupName = "NIC 3", Order = -1)]
        public string NIC3_MacAddress { get; set; }
        /// <summary>
        /// Unlike the first two adapters, the NIC 3 IP address sets Order = -1. GetOrder therefore
        /// returns -1 here rather than null.
        /// </summary>
        [Display(Name = "IP Address", GroupName = "NIC 3", Order = -1)]
        public string NIC3_IpAddress { get; set; }
        [Display(Name = "Subnet Mask", GroupName = "NIC 3", Order = -1)]
        public string NIC3_SubnetMask { get; set; }
        [Display(Name = "Default Gateway", GroupName = "NIC 3", Order = -1)]
        public string NIC3_DefaultGateway { get; set; }
        [Display(Name = "DNS Server", GroupName = "NIC 3", Order = -1)]
        public string NIC3_DnsServer { get; set; }
        [Display(Name = "DHCP DNS Server", GroupName = "NIC 3", Order = -1)]
        public string NIC3_DhcpDnsServer { get; set; }
        [Display(Name = "DHCP Enabled", GroupName = "NIC 3", Order = -1)]
        public bool? NIC3_Dhcp { get; set; }
        [Display(Name = "Automatic DNS Enabled", GroupName = "NIC 3", Order = -1)]
        public bool? NIC3_AutomaticDNS { get; set; }
        #endregion

        #region "Profile 1"
        /// <summary>
        /// The six profile blocks each hold four strings: name, type, host and user name. The type
        /// is free text rather than an enum, so any string fits.
        /// </summary>
        [Display(Name = "Name", GroupName = "Profile 1", Order = -1)]
        public string Profile1_Name { get; set; }
        [Display(Name = "Type", GroupName = "Profile 1", Order = -1)]
        public string Profile1_Type { get; set; }
        [Display(Name = "Host", GroupName = "Profile 1", Order = -1)]
        public string Profile1_Host { get; set; }
        /// <summary>
        /// The profile stores a user name only; this class has no password property for profiles.
        /// </summary>
        [Display(Name = "UserName", GroupName = "Profile 1", Order = -1)]
        public string Profile1_Username { get; set; }
        #endregion

        #region "Profile 2"
        [Display(Name = "Name", GroupName = "Profile 2", Order = -1)]
        public string Profile2_Name { get; set; }
        [Display(Name = "Type", GroupName = "Profile 2", Order = -1)]
        public string Profile2_Type { get; set; }
        [Display(Name = "Host", GroupName = "Profile 2", Order = -1)]
        public string Profile2_Host { get; set; }
        [Display(Name = "UserName", GroupName = "Profile 2", Order = -1)]
        public string Profile2_Username { get; set; }
        #endregion

        #region "Profile 3"
        [Display(Name = "Name", GroupName = "Profile 3", Order = -1)]
        public string Profile3_Name { get; set; }
        [Display(Name = "Type", GroupName = "Profile 3", Order = -1)]
        public string Profile3_Type { get; set; }
        [Display(Name = "Host", GroupName = "Profile 3", Order = -1)]
        public string Profile3_Host { get; set; }
        [Display(Name = "UserName", GroupName = "Profile 3", Order = -1)]
        public string Profile3_Username { get; set; }
        #endregion

        #region "Profile 4"
        [Display(Name = "Name", GroupName = "Profile 4", Order = -1)]
        public string Profile4_Name { get; set; }
        [Display(Name = "Type", GroupName = "Profile 4", Order = -1)]
        public string Profile4_Type { get; set; }
        [Display(Name = "Host", GroupName = "Profile 4", Order = -1)]
        public string Profile4_Host { get; set; }
        [Display(Name = "UserName", GroupName = "Profile 4", Order = -1)]
        public string Profile4_Username { get; set; }
        #endregion

        #region "Profile 5"
        [Display(Name = "Name", GroupName = "Profile 5", Order = -1)]
        public string Profile5_Name { get; set; }
        [Display(Name = "Type", GroupName = "Profile 5", Order = -1)]
        public string Profile5_Type { get; set; }
        [Display(Name = "Host", GroupName = "Profile 5", Order = -1)]
        public string Profile5_Host { get; set; }
        [Display(Name = "UserName", GroupName = "Profile 5", Order = -1)]
        public string Profile5_Username { get; set; }
        #endregion

        #region "Profile 6"
        [Display(Name = "Name", GroupName = "Profile 6", Order = -1)]
        public string Profile6_Name { get; set; }
        [Display(Name = "Type", GroupName = "Profile 6", Order = -1)]
        public string Profile6_Type { get; set; }
        [Display(Name = "Host", GroupName = "Profile 6", Order = -1)]
        public string Profile6_Host { get; set; }
        [Display(Name = "UserName", GroupName = "Profile 6", Order = -1)]
        public string Profile6_Username { get; set; }
        #endregion

        #region "DesktopSharing"
        /// <summary>
        /// The enabled flag and screen are independent nullable values. Nothing here requires a
        /// screen when sharing is enabled.
        /// </summary>
        [Display(Name = "Enabled", GroupName = "Desktop Sharing", Order = -1)]
        public bool? DesktopSharing_Enabled { get; set; }
        /// <summary>
        /// The screen is an int? whose numbering base the code does not state.
        /// </summary>
        [Display(Name = "Screen", GroupName = "Desktop Sharing", Order = -1)]
        public int? DesktopSharing_Screen { get; set; }
        #endregion

        #region "LicenseKey"
        /// <summary>
        /// License keys 1 to 3 leave Order unset, while keys 4 to 6 set -1. GetOrder therefore
        /// returns null for the first three.
        /// </summary>
        [Display(Name = "License Key 1", GroupName = "License Key")]
        public string LicenseKey1 { get; set; }
        [Display(Name = "License Key 2", GroupName = "License Key")]
        public string LicenseKey2 { get; set; }
        [Display(Name = "License Key 3", GroupName = "License Key")]
        public string LicenseKey3 { get; set; }
        [Display(Name = "License Key 4", GroupName = "License Key", Order = -1)]
        public string LicenseKey4 { get; set; }
        [Display(Name = "License Key 5", GroupName = "License Key", Order = -1)]
        public string LicenseKey5 { get; set; }
        [Display(Name = "License Key 6", GroupName = "License Key", Order = -1)]
        public string LicenseKey6 { get; set; }
        #endregion

        #region "Security"
        /// <summary>
        /// Each security flag is a nullable boolean, so null stays distinct from false.
        /// </summary>
        [Display(Name = "Firewall Enabled", GroupName = "Security", Order = -1)]
        public bool? Security_IsFirewallEnabled { get; set; }
        [Display(Name = "USB Drives Enabled", GroupName = "Security", Order = -1)]
        public bool? Security_AreUsbDrivesEnabled { get; set; }
        [Display(Name = "Autologout Enabled", GroupName = "Security", Order = -1)]
        public bool? Security_IsAutoLogoutAdministratorEnabled { get; set; }
        /// <summary>
        /// The caption gives the unit as minutes. This value is stored independently of the enabled
        /// flag above.
        /// </summary>
        [Display(Name = "Autologout in minutes", GroupName = "Security", Order = -1)]
        public int? Security_AutoLogoutAdministratorIdleMinutes { get; set; }
        #endregion

        #region "SecureTunnel"
        /// <summary>
        /// This enabled flag has no initializer and starts null.
        /// </summary>
        [Display(Name = "Enabled", GroupName = "Secure Tunnel", Order = -1)]
        public bool? SecureTunnel_ServiceEnabled { get; set; }
        [Display(Name = "Remote Port", GroupName = "Secure Tunnel", Order = -1)]
        public int? SecureTunnel_RemotePort { get; set; }
        [Display(Name = "Local Port", GroupName = "Secure Tunnel", Order = -1)]
        public int? SecureTunnel_LocalPort { get; set; }
        /// <summary>
        /// This starts true through its initializer, whereas VisuNetCC_UseDefaultCertificate starts
        /// null.
        /// </summary>
        [Display(Name = "Use Default Certificate", GroupName = "Secure Tunnel", Order = -1)]
        public bool? SecureTunnel_UseDefaultCertificate { get; set; } = true;
        /// <summary>
        /// Store name and location are held here as int? rather than the StoreName and
        /// StoreLocation enums used in the VisuNet CC group. Any integer fits, including one with
        /// no named enum member, and a cast is needed to use them as those enum types.
        /// </summary>
        [Display(Name = "Certificate Store Name", GroupName = "Secure Tunnel", Order = -1)]
        public int? SecureTunnel_CertificateStoreName { get; set; }
        [Display(Name = "Certificate Store Location", GroupName = "Secure Tunnel", Order = -1)]
        public int? SecureTunnel_CertificateStoreLocation { get; set; }
        [Display(Name = "Certificate Thumbprint", GroupName = "Secure Tunnel", Order = -1)]
        public string SecureTunnel_CertificateThumbprint { get; set; }
        #endregion

        #region "AppSettings"
        /// <summary>
        /// The theme wallpaper and logo are plain strings with no path or format check.
        /// </summary>
        [Display(Name = "Wallpaper", GroupName = "Theme", Order = -1)]
        public string Theme_SelectedWallpaper { get; set; }
        [Display(Name = "Logo", GroupName = "Theme", Order = -1)]
        public string Theme_SelectedLogo { get; set; }
        /// <summary>
        /// The GroupName "Other" is shared with the Other region further down. Grouping by
        /// GroupName merges these two properties with that region, whatever their position in the
        /// source.
        /// </summary>
        [Display(Name = "Keyboard Filter Enabled", GroupName = "Other", Order = -1)]
        public bool? Other_KeyboardFilterEnabled { get; set; } = true;
        /// <summary>
        /// This starts true through its initializer rather than null.
        /// </summary>
        [Display(Name = "Smart Task Bar Enabled", GroupName = "Other", Order = -1)]
        public bool? Other_EnableGlobalTaskBar { get; set; } = true;
        #endregion

        #region "WriteFilter"

        [Display(Name = "Installed", GroupName = "Write Filter", Order = -1)]
        public bool? WriteFilter_IsInstalled { get; set; }
        /// <summary>
        /// This is the only Write Filter property that leaves Order unset.
        /// </summary>
        [Display(Name = "Enabled for Current Session", GroupName = "Write Filter")]
        public bool? WriteFilter_IsEnabledCurrentSession { get; set; }
        [Display(Name = "Enabled for Next Session", GroupName = "Write Filter", Order = -1)]
        public bool? WriteFilter_IsEnabledNextSession { get; set; }
        /// <summary>
        /// Thresholds, size, available space and consumption are uint? with no unit stated in code.
        /// Negative values cannot be stored.
        /// </summary>
        [Display(Name = "Warning Threshold", GroupName = "Write Filter", Order = -1)]
        public uint? WriteFilter_WarningThreshold { get; set; }
        [Display(Name = "Critical Threshold", GroupName = "Write Filter", Order = -1)]
        public uint? WriteFilter_CriticalThreshold { get; set; }
        [Display(Name = "Size", GroupName = "Write Filter", Order = -1)]
        public uint? WriteFilter_Size { get; set; }
        [Display(Name = "Available Space", GroupName = "Write Filter", Order = -1)]
        public uint? WriteFilter_AvailableSpace { get; set; }
        [Display(Name = "Consumption", GroupName = "Write Filter", Order = -1)]
        public uint? WriteFilter_Consumption { get; set; }

        #endregion

        #region "PerfMonitor"
        /// <summary>
        /// The CPU figure is an int? percentage. RAM and partition sizes are long? byte counts
        /// because byte totals can exceed int.MaxValue (2147483647): 8 GiB is 8589934592 bytes,
        /// which needs a long.
        /// </summary>
        [Display(Name = "CPU Percentage", GroupName = "Performance", Order = -1)]
        public int? Performance_CPUPercentage { get; set; }
        [Display(Name = "RAM Available in Bytes", GroupName = "Performance", Order = -1)]
        public long? Performance_RAMAvailable { get; set; }
        [Display(Name = "RAM Total in Bytes", GroupName = "Performance", Order = -1)]
        public long? Performance_RAMTotal { get; set; }
        [Display(Name = "Windows Partition Available in Bytes", GroupName = "Performance", Order = -1)]
        public long? Performance_WindowsPartitionAvailable { get; set; }
        [Display(Name = "Windows Partition Total in Bytes", GroupName = "Performance", Order = -1)]
        public long? Performance_WindowsPartitionTotal { get; set; }
        #endregion

        #region "OsInfo"
        /// <summary>
        /// The OS fields, build number included, are kept as strings with no parsing.
        /// </summary>
        [Display(Name = "Product Name", GroupName = "OS Info", Order = -1)]
        public string OsInfo_ProductName { get; set; }
        [Display(Name = "Release ID", GroupName = "OS Info", Order = -1)]
        public string OsInfo_ReleaseId { get; set; }
        [Display(Name = "Build Number", GroupName = "OS Info", Order = -1)]
        public string OsInfo_CurrentBuildNumber { get; set; }
        /// <summary>
        /// This is stored as a string like the other OS fields.
        /// </summary>
        [Display(Name = "UBR", GroupName = "OS Info", Order = -1)]
        public string OsInfo_UBR { get; set; }
        #endregion

        #region "DisplayData"
        /// <summary>
        /// Width and height are int?, while DPI is a double? so fractional values fit.
        /// </summary>
        [Display(Name = "Main Display Width", GroupName = "Display", Order = -1)]
        public int? DisplayData_MainDisplayWidth { get; set; }
        [Display(Name = "Main Display Height", GroupName = "Display", Order = -1)]
        public int? DisplayData_MainDisplayHeight { get; set; }
        /// <summary>
        /// A null DPI means no value was assigned, which is distinct from 0.
        /// </summary>
        [Display(Name = "Main Display DPI", GroupName = "Display", Order = -1)]
        public double? DisplayData_MainDisplayDPI { get; set; }

        #endregion

        #region "Other"
        /// <summary>
        /// This holds an int?, not a user name string.
        /// </summary>
        [Display(Name = "Current User", GroupName = "Other", Order = -1)]
        public int? Other_CurrentUser { get; set; }
        [Display(Name = "Button 'Restart' for Operator Enabled", GroupName = "Other", Order = -1)]
        public bool? Other_EnablePowerButtonRestart { get; set; }
        [Display(Name = "Button 'Shutdown' for Operator Enabled", GroupName = "Other", Order = -1)]
        public bool? Other_EnablePowerButtonShutdown { get; set; }
        [Display(Name = "Button 'Display Off' for Operator Enabled", GroupName = "Other", Order = -1)]
        public bool? Other_EnablePowerButtonPowerOffDisplay { get; set; }
        [Display(Name = "Start On-Screen Keyboard on startup", GroupName = "Other", Order = -1)]
        public bool? Other_OskOpenAtStartup { get; set; }
        /// <summary>
        /// Only this Other property leaves Order unset. It is a free-text string rather than an
        /// enum.
        /// </summary>
        [Display(Name = "Touch", GroupName = "Other")]
        public string Other_SelectedTouchScreenView { get; set; }
        /// <summary>
        /// The caption and the property name describe this value differently, so matching by
        /// caption and matching by property name give different keys.
        /// </summary>
        [Display(Name = "Floating Quick Menu Enabled ", GroupName = "Other", Order = -1)]
        public bool? Other_OskButtonOpenAtStartup { get; set; }
        [Display(Name = "Hide IP Address From About Tile", GroupName = "Other", Order = -1)]
        public bool? Other_HideIpAddressFromAboutTile { get; set; }
        [Display(Name = "Hide System Tools From Operator", GroupName = "Other", Order = -1)]
        public bool? Other_HideSystemToolsFromOperator { get; set; }
        [Display(Name = "Hide Wedge App From Operator", GroupName = "Other", Order = -1)]
        public bool? Other_HideWedgeAppFromOperator { get; set; }
        [Display(Name = "Use Tab Top for On-Screen Keyboard", GroupName = "Other", Order = -1)]
        public bool? Other_UseTabTipAsOsk { get; set; }
        [Display(Name = "Button 'Windows Logout' for Operator Enabled", GroupName = "Other", Order = -1)]
        public bool? Other_EnablePowerButtonLogoutWindowsUser { get; set; }
        /// <summary>
        /// The RFID reader selection is free text with no list of allowed values in this class.
        /// </summary>
        [Display(Name = "RFID Reader", GroupName = "Other", Order = -1)]
        public string Other_SelectedRfidReader { get; set; }
        #endregion



    }
}
