/*
 * Builds a flat export record for one device from the database. The device is read once with its
 * credentials, online data, offline data and parent group, and the database context is then
 * disposed. After that, a fixed sequence of section methods copies values into the record. Each
 * section method takes the record, sets its own group of prefixed properties and returns the same
 * instance. Null-conditional chains throughout mean missing nested data leaves a property null
 * instead of throwing. The network adapter, profile and license key arrays are spread into fixed
 * numbered slots: three, six and six.
 */
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Views.RMDevices.DataTypes;

namespace VisuNetCC.Models.ProjectExport;

public class ExportModelFactory : IExportModelFactory
{
    /// <summary>
    /// Resolved once when the factory is constructed. Each export call opens and disposes its own
    /// database instance through it, so no context is shared between calls.
    /// </summary>
    private readonly IDbProvider dbProvider;

    /// <summary>
    /// Resolves the provider from the IoC container. The container must already have an IDbProvider
    /// registered when the factory is created, or construction fails there.
    /// </summary>
    public ExportModelFactory()
    {
        dbProvider = IoC.Instance.Get<IDbProvider>();
    }

    /// <summary>
    /// Returns a fully populated export model for the device with the given id. FirstAsync throws
    /// InvalidOperationException when no device has that id, so the caller gets an exception rather
    /// than an empty record. Properties for which the device has no data stay null.
    /// </summary>
    public async Task<ExportDeviceModel> CreateExportDeviceModelAsync(int deviceId)
    {
        // Starts with every export property at its default. Only the properties the section
        // methods find data for are assigned afterwards.
        ExportDeviceModel export = new();
        DeviceModel? deviceModel;
        // The context lives only for this block. Every related entity a section method reads must
        // be loaded through the Include calls below, because the section methods run after the
        // context is disposed. A new navigation read later has to be added here too.
        using (var db = dbProvider.GetDb())
        {
            // Loads four related sets in one query: credentials for the communication section,
            // online and offline data for most other sections, and the parent group for the group
            // name.
            deviceModel = await db.Devices
                .Include(x => x.Credentials)
                .Include(x => x.OnlineData)
                .Include(x => x.OfflineData)
                .Include(x => x.ParentGroup)
                .FirstAsync(x => x.Id == deviceId);
        }

        // Each section writes a disjoint set of prefixed properties, so reordering these calls
        // does not change the result. An early return in one section only skips that section's
        // properties; the later calls still run.
        export = FillProjectData(export, deviceModel);
        export = FillCommunicationData(export, deviceModel);
        export = FillOtherData(export, deviceModel);
        export = FillSmartScreenSaverData(export, deviceModel);
        export = FillDeviceInfoData(export, deviceModel);
        export = FillProxyData(export, deviceModel);
        export = FillMouseData(export, deviceModel);
        export = FillKeyboardData(export, deviceModel);
        export = FillVisuNetCCData(export, deviceModel);
        export = FillNetworkAdapterData(export, deviceModel);
        export = FillProfileData(export, deviceModel);
        export = FillDesktopSharingData(export, deviceModel);
        export = FillLicenseKeyData(export, deviceModel);
        export = FillSecurityData(export, deviceModel);
        export = FillSecureTunnelData(export, deviceModel);
        export = FillThemeData(export, deviceModel);
        export = FillWriteFilterData(export, deviceModel);
        export = FillPerformanceData(export, deviceModel);
        export = FillOSInfoData(export, deviceModel);
        export = FillDisplayData(export, deviceModel);

        // The same instance created above is returned. It has been mutated by every section method
        // in turn.
        return export;
    }

    /// <summary>
    /// Copies identity and synchronization state. Id and name come from the device row, the group
    /// name from the parent group, and dirty flag, versions and last sync time from the offline
    /// record itself rather than from its nested data.
    /// </summary>
    private ExportDeviceModel FillProjectData(ExportDeviceModel export, DeviceModel? deviceModel)
    {
        // deviceModel is already non-null here because FirstAsync succeeded, but the
        // null-conditional form keeps this method usable with a null argument, yielding all nulls.
        export.ProjectData_Id = deviceModel?.Id;
        export.ProjectData_Name = deviceModel?.Name;
        // A device without a parent group exports a null group name.
        export.ProjectData_GroupName = deviceModel?.ParentGroup?.Name;
        export.ProjectData_IsDirty = deviceModel?.OfflineData?.IsDirty;
        export.ProjectData_LastServiceVersion = deviceModel?.OfflineData?.LastServiceVersion;
        export.ProjectData_LastShellVersion = deviceModel?.OfflineData?.LastShellVersion;
        export.ProjectData_UpdatedServiceVersion = deviceModel?.OfflineData?.UpdatedServiceVersion;
        export.ProjectData_LastSynchronizationTime = deviceModel?.OfflineData?.LastSynchronizationTime;
        return export;
    }

    /// <summary>
    /// Copies connection details from the device row, plus the authentication mode and Windows user
    /// name from the included credentials. A device without a credentials record leaves those two
    /// fields null.
    /// </summary>
    private ExportDeviceModel FillCommunicationData(ExportDeviceModel export, DeviceModel? deviceModel)
    {
        export.Communication_HostName = deviceModel?.HostName;
        export.Communication_Port = deviceModel?.Port;
        export.Communication_Status = deviceModel?.Status;
        export.Communication_NeverShowCertificateWarningAgain = deviceModel?.NeverShowCertificateWarningAgain;
        export.Communication_LastConnectionMessage = deviceModel?.LastConnectionMessage;
        export.Communication_AuthenticationMode = deviceModel?.Credentials?.AuthenticationMode;
        export.Communication_WindowsUserName = deviceModel?.Credentials?.WindowsUserName;
        return export;
    }

    /// <summary>
    /// Copies the current user from the nested offline data. All remaining values in this section
    /// come from its GlobalSettings object. If GlobalSettings is absent, every field except
    /// CurrentUser stays null.
    /// </summary>
    private ExportDeviceModel FillOtherData(ExportDeviceModel export, DeviceModel? deviceModel)
    {
        // OfflineData appears twice: the outer one is the record loaded by Include, the inner one
        // is the data object that record carries. Either being null ends the chain with null.
        export.Other_CurrentUser = deviceModel?.OfflineData?.OfflineData?.CurrentUser;
        export.Other_EnablePowerButtonRestart = deviceModel?.OfflineData?.OfflineData?.GlobalSettings
            ?.EnablePowerButtonRestart;
        export.Other_EnablePowerButtonShutdown = deviceModel?.OfflineData?.OfflineData?.GlobalSettings
            ?.EnablePowerButtonShutdown;
        export.Other_EnablePowerButtonPowerOffDisplay = deviceModel?.OfflineData?.OfflineData?.GlobalSettings
            ?.EnablePowerButtonPowerOffDisplay;
        export.Other_OskOpenAtStartup = deviceModel?.OfflineData?.OfflineData?.GlobalSettings?.OskOpenAtStartup;
        export.Other_SelectedTouchScreenView =
            deviceModel?.OfflineData?.OfflineData?.GlobalSettings?.SelectedTouchScreenView;
        export.Other_OskButtonOpenAtStartup = deviceModel?.OfflineData?.OfflineData?.GlobalSettings
            ?.OskButtonOpenAtStartup;
        export.Other_KeyboardFilterEnabled = deviceModel?.OfflineData?.OfflineData?.GlobalSettings
            ?.KeyboardFilterEnabled;
        export.Other_HideIpAddressFromAboutTile = deviceModel?.OfflineData?.OfflineData?.GlobalSettings
            ?.HideIpAddressFromAboutTile;
        export.Other_HideSystemToolsFromOperator = deviceModel?.OfflineData?.OfflineData?.GlobalSettings
            ?.HideSystemToolsFromOperator;
        export.Other_HideWedgeAppFromOperator = deviceModel?.OfflineData?.OfflineData?.GlobalSettings
            ?.HideWedgeAppFromOperator;
        export.Other_UseTabTipAsOsk = deviceModel?.OfflineData?.OfflineData?.GlobalSettings?.UseTabTipAsOsk;
        export.Other_EnableGlobalTaskBar = deviceModel?.OfflineData?.OfflineData?.GlobalSettings?.EnableGlobalTaskBar;
        export.Other_EnablePowerButtonLogoutWindowsUser = deviceModel?.OfflineData?.OfflineData?.GlobalSettings
            ?.EnablePowerButtonLogoutWindowsUser;
        export.Other_SelectedRfidReader = deviceModel?.OfflineData?.OfflineData?.GlobalSettings?.SelectedRfidReader;
        return export;
    }

    /// <summary>
    /// Reads the three Previs values from the same GlobalSettings object used by the section above.
    /// They are exported under their own SmartScreenSaver prefix.
    /// </summary>
    private ExportDeviceModel FillSmartScreenSaverData(ExportDeviceModel export, DeviceModel? deviceModel)
    {
        export.SmartScreenSaver_PrevisTimeoutMinutes = deviceModel?.OfflineData?.OfflineData?.GlobalSettings
            ?.PrevisTimeoutMinutes;
        export.SmartScreenSaver_PrevisContrast = deviceModel?.OfflineData?.OfflineData?.GlobalSettings?.PrevisContrast;
        export.SmartScreenSaver_PrevisEnableAtStart = deviceModel?.OfflineData?.OfflineData?.GlobalSettings
            ?.PrevisEnableAtStart;
        return export;
    }

    /// <summary>
    /// Most device information comes from the nested offline data. FactoryResetVersion and
    /// BackendMode are taken from the nested online data instead. A device with only online data
    /// therefore exports just those two fields in this section.
    /// </summary>
    private ExportDeviceModel FillDeviceInfoData(ExportDeviceModel export, DeviceModel? deviceModel)
    {
        export.DeviceInfo_ComputerName = deviceModel?.OfflineData?.OfflineData?.ComputerName;
        export.DeviceInfo_ComputerDescription = deviceModel?.OfflineData?.OfflineData?.ComputerDescription;
        export.DeviceInfo_SerialNumber = deviceModel?.OfflineData?.OfflineData?.SerialNumber;
        export.DeviceInfo_ShellVersion = deviceModel?.OfflineData?.OfflineData?.ShellVersion;
        export.DeviceInfo_ImageVersion = deviceModel?.OfflineData?.OfflineData?.ImageVersion;
        export.DeviceInfo_ImageDescription = deviceModel?.OfflineData?.OfflineData?.ImageDescription;
        export.DeviceInfo_ShellProductVersion = deviceModel?.OfflineData?.OfflineData?.ShellProductVersion;
        export.DeviceInfo_ShellBackendVersion = deviceModel?.OfflineData?.OfflineData?.ShellBackendVersion;
        export.DeviceInfo_ShellBackendProductVersion =
            deviceModel?.OfflineData?.OfflineData?.ShellBackendProductVersion;
        // Switches from the offline to the online branch. A null OnlineData or inner OnlineData
        // leaves these two fields null independently of the offline ones above.
        export.DeviceInfo_FactoryResetVersion = deviceModel?.OnlineData?.OnlineData?.FactoryResetVersion;
        export.DeviceInfo_BackendMode = deviceModel?.OnlineData?.OnlineData?.BackendMode;
        return export;
    }

    /// <summary>
    /// Copies every value of the offline ProxySettings object one to one. The server, the
    /// per-protocol entries and their ports are kept as separate fields; nothing is combined or
    /// validated here.
    /// </summary>
    private ExportDeviceModel FillProxyData(ExportDeviceModel export, DeviceModel? deviceModel)
    {
        export.Proxy_Server = deviceModel?.OfflineData?.OfflineData?.ProxySettings?.ProxyServer;
        export.Proxy_Override = deviceModel?.OfflineData?.OfflineData?.ProxySettings?.ProxyOverride;
        export.Proxy_Enabled = deviceModel?.OfflineData?.OfflineData?.ProxySettings?.ProxyEnabled;
        export.Proxy_Http = deviceModel?.OfflineData?.OfflineData?.ProxySettings?.ProxyHttp;
        export.Proxy_Https = deviceModel?.OfflineData?.OfflineData?.ProxySettings?.ProxyHttps;
        export.Proxy_Ftp = deviceModel?.OfflineData?.OfflineData?.ProxySettings?.ProxyFtp;
        export.Proxy_Socks = deviceModel?.OfflineData?.OfflineData?.ProxySettings?.ProxySocks;
        export.Proxy_OneForAllEnabled = deviceModel?.OfflineData?.OfflineData?.ProxySettings?.ProxyOneForAllEnabled;
        export.Proxy_ServerPort = deviceModel?.OfflineData?.OfflineData?.ProxySettings?.ProxyServerPort;
        export.Proxy_HttpPort = deviceModel?.OfflineData?.OfflineData?.ProxySettings?.ProxyHttpPort;
        export.Proxy_HttpsPort = deviceModel?.OfflineData?.OfflineData?.ProxySettings?.ProxyHttpsPort;
        export.Proxy_FtpPort = deviceModel?.OfflineData?.OfflineData?.ProxySettings?.ProxyFtpPort;
        export.Proxy_SocksPort = deviceModel?.OfflineData?.OfflineData?.ProxySettings?.ProxySocksPort;
        export.Proxy_IgnoreLocalhostEnabled = deviceModel?.OfflineData?.OfflineData?.ProxySettings
            ?.ProxyIgnoreLocalhostEnabled;
        export.Proxy_LoadSettingsOnShellStart = deviceModel?.OfflineData?.OfflineData?.ProxySettings
            ?.LoadSettingsOnShellStart;
        return export;
    }

    /// <summary>
    /// Copies the mouse settings from the offline data. A missing MouseSettings object leaves all
    /// six fields null.
    /// </summary>
    private ExportDeviceModel FillMouseData(ExportDeviceModel export, DeviceModel? deviceModel)
    {
        export.Mouse_CursorSpeed = deviceModel?.OfflineData?.OfflineData?.MouseSettings?.CursorSpeed;
        export.Mouse_DoubleClickTime = deviceModel?.OfflineData?.OfflineData?.MouseSettings?.DoubleClickTime;
        export.Mouse_IsSwapRightLeftButtonsEnabled = deviceModel?.OfflineData?.OfflineData?.MouseSettings
            ?.IsSwapRightLeftButtonsEnabled;
        export.Mouse_IsVanishEnabled = deviceModel?.OfflineData?.OfflineData?.MouseSettings?.IsVanishEnabled;
        export.Mouse_IsSonarEnabled = deviceModel?.OfflineData?.OfflineData?.MouseSettings?.IsSonarEnabled;
        export.Mouse_LoadSettingsOnShellStart = deviceModel?.OfflineData?.OfflineData?.MouseSettings
            ?.LoadSettingsOnShellStart;
        return export;
    }

    /// <summary>
    /// Copies the keyboard settings from the offline data. A missing KeyboardSettings object leaves
    /// all five fields null.
    /// </summary>
    private ExportDeviceModel FillKeyboardData(ExportDeviceModel export, DeviceModel? deviceModel)
    {
        export.Keyboard_RepeatDelay = deviceModel?.OfflineData?.OfflineData?.KeyboardSettings?.RepeatDelay;
        export.Keyboard_RepeatRate = deviceModel?.OfflineData?.OfflineData?.KeyboardSettings?.RepeatRate;
        export.Keyboard_CursorBlinkRate = deviceModel?.OfflineData?.OfflineData?.KeyboardSettings?.CursorBlinkRate;
        export.Keyboard_EnableCursorBlink = deviceModel?.OfflineData?.OfflineData?.KeyboardSettings?.EnableCursorBlink;
        export.Keyboard_LoadSettingsOnShellStart = deviceModel?.OfflineData?.OfflineData?.KeyboardSettings
            ?.LoadSettingsOnShellStart;
        return export;
    }

    /// <summary>
    /// Copies the VisunetCCSettings block: timeouts, clock skew, credential cache expiration and
    /// certificate selection. Values are passed through unchanged, with no unit conversion.
    /// </summary>
    private ExportDeviceModel FillVisuNetCCData(ExportDeviceModel export, DeviceModel? deviceModel)
    {
        export.VisuNetCC_OpenCloseTimeout = deviceModel?.OfflineData?.OfflineData?.VisunetCCSettings?.OpenCloseTimeout;
        export.VisuNetCC_TcpSendTimeout = deviceModel?.OfflineData?.OfflineData?.VisunetCCSettings?.TcpSendTimeout;
        export.VisuNetCC_TcpReceiveTimeout = deviceModel?.OfflineData?.OfflineData?.VisunetCCSettings?.TcpReceiveTimeout;
        export.VisuNetCC_MexSendReceiveTimeout = deviceModel?.OfflineData?.OfflineData?.VisunetCCSettings
            ?.MexSendReceiveTimeout;
        export.VisuNetCC_MaxClockSkewMinutes = deviceModel?.OfflineData?.OfflineData?.VisunetCCSettings
            ?.MaxClockSkewMinutes;
        export.VisuNetCC_CredentialCacheExpiration = deviceModel?.OfflineData?.OfflineData?.VisunetCCSettings
            ?.CredentialCacheExpiration;
        export.VisuNetCC_UseDefaultCertificate = deviceModel?.OfflineData?.OfflineData?.VisunetCCSettings
            ?.UseDefaultCertificate;
        export.VisuNetCC_CertificateStoreName = deviceModel?.OfflineData?.OfflineData?.VisunetCCSettings
            ?.CertificateStoreName;
        export.VisuNetCC_CertificateStoreLocation = deviceModel?.OfflineData?.OfflineData?.VisunetCCSettings
            ?.CertificateStoreLocation;
        export.VisuNetCC_CertificateThumbprint = deviceModel?.OfflineData?.OfflineData?.VisunetCCSettings
            ?.CertificateThumbprint;
        return export;
    }

    /// <summary>
    /// Spreads the adapter array into three fixed slots, NIC1 to NIC3. For example, an array of two
    /// adapters fills NIC1 from index 0 and NIC2 from index 1, and leaves every NIC3 field null. An
    /// array of five exports only the first three adapters.
    /// </summary>
    private ExportDeviceModel FillNetworkAdapterData(ExportDeviceModel export, DeviceModel? deviceModel)
    {
        // Returns before any length test when there is no adapter array, leaving all NIC fields
        // null. The length checks below rely on this test having passed.
        if (deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo == null)
        {
            return export;
        }

        // Each slot is filled only when the array is long enough, so indexing never goes past the
        // end. An empty array passes the null test but fills nothing.
        if (deviceModel?.OfflineData?.OfflineData.NetworkAdapterInfo.Length >= 1)
        {
            // The ?. after the index lets a null entry inside the array produce null fields for
            // that slot instead of throwing.
            export.NIC1_NetworkInterfaceId = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[0]
                ?.NetworkInterfaceId;
            export.NIC1_NetworkAdapterName = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[0]
                ?.NetworkAdapterName;
            export.NIC1_NetworkAdapterDescription = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[0]
                ?.NetworkAdapterDescription;
            export.NIC1_MacAddress = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[0]?.MacAddress;
            export.NIC1_IpAddress = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[0]?.IpAddress;
            export.NIC1_SubnetMask = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[0]?.SubnetMask;
            export.NIC1_DefaultGateway = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[0]?.DefaultGateway;
            export.NIC1_DnsServer = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[0]?.DnsServer;
            export.NIC1_DhcpDnsServer = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[0]?.DhcpDnsServer;
            export.NIC1_Dhcp = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[0]?.Dhcp;
            export.NIC1_AutomaticDNS = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[0]?.AutomaticDNS;
        }

        // The second slot uses the same fields as the first, read from index 1.
        if (deviceModel?.OfflineData?.OfflineData.NetworkAdapterInfo.Length >= 2)
        {
            export.NIC2_NetworkInterfaceId = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[1]
                ?.NetworkInterfaceId;
            export.NIC2_NetworkAdapterName = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[1]
                ?.NetworkAdapterName;
            export.NIC2_NetworkAdapterDescription = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[1]
                ?.NetworkAdapterDescription;
            export.NIC2_MacAddress = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[1]?.MacAddress;
            export.NIC2_IpAddress = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[1]?.IpAddress;
            export.NIC2_SubnetMask = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[1]?.SubnetMask;
            export.NIC2_DefaultGateway = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[1]?.DefaultGateway;
            export.NIC2_DnsServer = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[1]?.DnsServer;
            export.NIC2_DhcpDnsServer = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[1]?.DhcpDnsServer;
            export.NIC2_Dhcp = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[1]?.Dhcp;
            export.NIC2_AutomaticDNS = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[1]?.AutomaticDNS;
        }

        // The third slot is the last one; adapters beyond index 2 are not exported.
        if (deviceModel?.OfflineData?.OfflineData.NetworkAdapterInfo.Length >= 3)
        {
            export.NIC3_NetworkInterfaceId = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[2]
                ?.NetworkInterfaceId;
            export.NIC3_NetworkAdapterName = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[2]
                ?.NetworkAdapterName;
            export.NIC3_NetworkAdapterDescription = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[2]
                ?.NetworkAdapterDescription;
            export.NIC3_MacAddress = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[2]?.MacAddress;
            export.NIC3_IpAddress = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[2]?.IpAddress;
            export.NIC3_SubnetMask = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[2]?.SubnetMask;
            export.NIC3_DefaultGateway = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[2]?.DefaultGateway;
            export.NIC3_DnsServer = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[2]?.DnsServer;
            export.NIC3_DhcpDnsServer = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[2]?.DhcpDnsServer;
            export.NIC3_Dhcp = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[2]?.Dhcp;
            export.NIC3_AutomaticDNS = deviceModel?.OfflineData?.OfflineData?.NetworkAdapterInfo[2]?.AutomaticDNS;
        }

        return export;
    }

    /// <summary>
    /// Spreads up to six profile entries into the Profile1 to Profile6 slots. Name and type come
    /// straight from the entry. Host and username come from a ProfileItem built from the entry, and
    /// stay null when ProfileItem.Create returns null. For example, three profiles fill slots 1 to
    /// 3 and leave slots 4 to 6 null.
    /// </summary>
    private ExportDeviceModel FillProfileData(ExportDeviceModel export, DeviceModel? deviceModel)
    {
        // A missing profile array leaves all six slots null and skips every ProfileItem.Create
        // call.
        if (deviceModel?.OfflineData?.OfflineData?.ProfilesInfo == null)
        {
            return export;
        }

        if (deviceModel?.OfflineData?.OfflineData?.ProfilesInfo?.Length >= 1)
        {
            export.Profile1_Name = deviceModel?.OfflineData?.OfflineData?.ProfilesInfo[0]?.Name;
            export.Profile1_Type = deviceModel?.OfflineData?.OfflineData?.ProfilesInfo[0]?.Type;
            // Host and username are not read directly from the profile entry; they are taken from
            // the item that ProfileItem.Create returns for it.
            ProfileItem? profileItem = ProfileItem.Create(deviceModel?.OfflineData?.OfflineData?.ProfilesInfo[0]);
            export.Profile1_Host = profileItem?.Host;
            export.Profile1_Username = profileItem?.Username;
        }

        // Each later slot repeats the same steps on the next index, guarded by the array length so
        // a shorter array never reaches an index past its end.
        if (deviceModel?.OfflineData?.OfflineData?.ProfilesInfo?.Length >= 2)
        {
            export.Profile2_Name = deviceModel?.OfflineData?.OfflineData?.ProfilesInfo[1]?.Name;
            export.Profile2_Type = deviceModel?.OfflineData?.OfflineData?.ProfilesInfo[1]?.Type;
            ProfileItem? profileItem = ProfileItem.Create(deviceModel?.OfflineData?.OfflineData?.ProfilesInfo[1]);
            export.Profile2_Host = profileItem?.Host;
            export.Profile2_Username = profileItem?.Username;
        }

        if (deviceModel?.OfflineData?.OfflineData?.ProfilesInfo?.Length >= 3)
        {
            export.Profile3_Name = deviceModel?.OfflineData?.OfflineData?.ProfilesInfo[2]?.Name;
            export.Profile3_Type = deviceModel?.OfflineData?.OfflineData?.ProfilesInfo[2]?.Type;
            ProfileItem? profileItem = ProfileItem.Create(deviceModel?.OfflineData?.OfflineData?.ProfilesInfo[2]);
            export.Profile3_Host = profileItem?.Host;
            export.Profile3_Username = profileItem?.Username;
        }

        if (deviceModel?.OfflineData?.OfflineData?.ProfilesInfo?.Length >= 4)
        {
            export.Profile4_Name = deviceModel?.OfflineData?.OfflineData?.ProfilesInfo[3]?.Name;
            export.Profile4_Type = deviceModel?.OfflineData?.OfflineData?.ProfilesInfo[3]?.Type;
            ProfileItem? profileItem = ProfileItem.Create(deviceModel?.OfflineData?.OfflineData?.ProfilesInfo[3]);
            export.Profile4_Host = profileItem?.Host;
            export.Profile4_Username = profileItem?.Username;
        }

        if (deviceModel?.OfflineData?.OfflineData?.ProfilesInfo?.Length >= 5)
        {
            export.Profile5_Name = deviceModel?.OfflineData?.OfflineData?.ProfilesInfo[4]?.Name;
            export.Profile5_Type = deviceModel?.OfflineData?.OfflineData?.ProfilesInfo[4]?.Type;
            ProfileItem? profileItem = ProfileItem.Create(deviceModel?.OfflineData?.OfflineData?.ProfilesInfo[4]);
            export.Profile5_Host = profileItem?.Host;
            export.Profile5_Username = profileItem?.Username;
        }

        // The sixth slot is the last; entries from index 6 onward are not exported.
        if (deviceModel?.OfflineData?.OfflineData?.ProfilesInfo?.Length >= 6)
        {
            export.Profile6_Name = deviceModel?.OfflineData?.OfflineData?.ProfilesInfo[5]?.Name;
            export.Profile6_Type = deviceModel?.OfflineData?.OfflineData?.ProfilesInfo[5]?.Type;
            ProfileItem? profileItem = ProfileItem.Create(deviceModel?.OfflineData?.OfflineData?.ProfilesInfo[5]);
            export.Profile6_Host = profileItem?.Host;
            export.Profile6_Username = profileItem?.Username;
        }

        return export;
    }

    /// <summary>
    /// Copies the desktop sharing flag and selected screen from the nested offline data.
    /// </summary>
    private ExportDeviceModel FillDesktopSharingData(ExportDeviceModel export, DeviceModel? deviceModel)
    {
        export.DesktopSharing_Enabled = deviceModel?.OfflineData?.OfflineData?.DesktopSharingEnabled;
        export.DesktopSharing_Screen = deviceModel?.OfflineData?.OfflineData?.DesktopSharingScreen;
        return export;
    }

    /// <summary>
    /// Copies up to six license keys by position into LicenseKey1 to LicenseKey6, unchanged. For
    /// example, an array of four keys fills LicenseKey1 to LicenseKey4 and leaves 5 and 6 null;
    /// keys past the sixth are not exported.
    /// </summary>
    private ExportDeviceModel FillLicenseKeyData(ExportDeviceModel export, DeviceModel? deviceModel)
    {
        // Without a key array, all six key fields stay null.
        if (deviceModel?.OfflineData?.OfflineData?.LicenseKeys == null)
        {
            return export;
        }

        if (deviceModel?.OfflineData?.OfflineData?.LicenseKeys?.Length >= 1)
        {
            export.LicenseKey1 = deviceModel?.OfflineData?.OfflineData?.LicenseKeys[0];
        }

        if (deviceModel?.OfflineData?.OfflineData?.LicenseKeys?.Length >= 2)
        {
            export.LicenseKey2 = deviceModel?.OfflineData?.OfflineData?.LicenseKeys[1];
        }

        if (deviceModel?.OfflineData?.OfflineData?.LicenseKeys?.Length >= 3)
        {
            export.LicenseKey3 = deviceModel?.OfflineData?.OfflineData?.LicenseKeys[2];
        }

        if (deviceModel?.OfflineData?.OfflineData?.LicenseKeys?.Length >= 4)
        {
            export.LicenseKey4 = deviceModel?.OfflineData?.OfflineData?.LicenseKeys[3];
        }

        if (deviceModel?.OfflineData?.OfflineData?.LicenseKeys?.Length >= 5)
        {
            export.LicenseKey5 = deviceModel?.OfflineData?.OfflineData?.LicenseKeys[4];
        }

        if (deviceModel?.OfflineData?.OfflineData?.LicenseKeys?.Length >= 6)
        {
            export.LicenseKey6 = deviceModel?.OfflineData?.OfflineData?.LicenseKeys[5];
        }

        return export;
    }

    /// <summary>
    /// Copies firewall, USB drive and administrator auto-logout settings from the offline
    /// SecuritySettings object. A missing object leaves these fields null.
    /// </summary>
    private ExportDeviceModel FillSecurityData(ExportDeviceModel export, DeviceModel? deviceModel)
    {
        export.Security_IsFirewallEnabled = deviceModel?.OfflineData?.OfflineData?.SecuritySettings
            ?.IsFirewallEnabled;
        export.Security_AreUsbDrivesEnabled = deviceModel?.OfflineData?.OfflineData?.SecuritySettings
            ?.AreUsbDrivesEnabled;
        export.Security_IsAutoLogoutAdministratorEnabled = deviceModel?.OfflineData?.OfflineData?.SecuritySettings
            ?.IsAutoLogoutAdministratorEnabled;
        export.Security_AutoLogoutAdministratorIdleMinutes = deviceModel?.OfflineData?.OfflineData?.SecuritySettings
            ?.AutoLogoutAdministratorIdleMinutes;
        export.Security_AutoLogoutAdministratorIdleMinutes = deviceModel?.OfflineData?.OfflineData?.SecuritySettings
            ?.AutoLogoutAdministratorIdleMinutes;
        return export;
    }

    /// <summary>
    /// Copies the secure tunnel service state, both ports and the certificate selection from the
    /// offline server information object.
    /// </summary>
    private ExportDeviceModel FillSecureTunnelData(ExportDeviceModel export, DeviceModel? deviceModel)
    {
        export.SecureTunnel_ServiceEnabled = deviceModel?.OfflineData?.OfflineData?.SecureTunnelServerInformation
            ?.SecureTunnelServiceEnabled;
        export.SecureTunnel_RemotePort = deviceModel?.OfflineData?.OfflineData?.SecureTunnelServerInformation
            ?.RemotePort;
        export.SecureTunnel_LocalPort = deviceModel?.OfflineData?.OfflineData?.SecureTunnelServerInformation?.LocalPort;
        export.SecureTunnel_CertificateStoreName = deviceModel?.OfflineData?.OfflineData
            ?.SecureTunnelServerInformation?.CertificateStoreName;
        export.SecureTunnel_CertificateStoreLocation = deviceModel?.OfflineData?.OfflineData
            ?.SecureTunnelServerInformation?.CertificateStoreLocation;
        export.SecureTunnel_CertificateThumbprint = deviceModel?.OfflineData?.OfflineData
            ?.SecureTunnelServerInformation?.CertificateThumbprint;
        export.SecureTunnel_UseDefaultCertificate = deviceModel?.OfflineData?.OfflineData
            ?.SecureTunnelServerInformation?.UseDefaultCertificate;
        return export;
    }

    /// <summary>
    /// Copies the selected wallpaper and logo from the offline theme. A missing theme leaves both
    /// fields null.
    /// </summary>
    private ExportDeviceModel FillThemeData(ExportDeviceModel export, DeviceModel? deviceModel)
    {
        export.Theme_SelectedWallpaper = deviceModel?.OfflineData?.OfflineData?.Theme?.SelectedWallpaper;
        export.Theme_SelectedLogo = deviceModel?.OfflineData?.OfflineData?.Theme?.SelectedLogo;
        return export;
    }

    /// <summary>
    /// Unlike most sections, the write filter values come from the online data. A device with only
    /// offline data exports this section as all nulls.
    /// </summary>
    private ExportDeviceModel FillWriteFilterData(ExportDeviceModel export, DeviceModel? deviceModel)
    {
        export.WriteFilter_IsInstalled = deviceModel?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData
            ?.IsInstalled;
        export.WriteFilter_IsEnabledCurrentSession = deviceModel?.OnlineData?.OnlineData
            ?.UnifiedWriteFilterOnlineData?.IsEnabledCurrentSession;
        export.WriteFilter_IsEnabledNextSession = deviceModel?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData
            ?.IsEnabledNextSession;
        export.WriteFilter_WarningThreshold =
            deviceModel?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.WarningThreshold;
        export.WriteFilter_CriticalThreshold = deviceModel?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData
            ?.CriticalThreshold;
        export.WriteFilter_Size = deviceModel?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.Size;
        export.WriteFilter_AvailableSpace = deviceModel?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData
            ?.AvailableSpace;
        export.WriteFilter_Consumption = deviceModel?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.Consumption;
        return export;
    }

    /// <summary>
    /// Copies CPU, RAM and Windows partition figures from the online performance data, unchanged.
    /// </summary>
    private ExportDeviceModel FillPerformanceData(ExportDeviceModel export, DeviceModel? deviceModel)
    {
        export.Performance_CPUPercentage = deviceModel?.OnlineData?.OnlineData?.PerformanceData?.CPUPercentage;
        export.Performance_RAMAvailable = deviceModel?.OnlineData?.OnlineData?.PerformanceData?.RAMAvailable;
        export.Performance_RAMTotal = deviceModel?.OnlineData?.OnlineData?.PerformanceData?.RAMTotal;
        export.Performance_WindowsPartitionAvailable = deviceModel?.OnlineData?.OnlineData?.PerformanceData
            ?.WindowsPartitionAvailable;
        export.Performance_WindowsPartitionTotal = deviceModel?.OnlineData?.OnlineData?.PerformanceData
            ?.WindowsPartitionTotal;
        export.Performance_WindowsPartitionTotal = deviceModel?.OnlineData?.OnlineData?.PerformanceData
            ?.WindowsPartitionTotal;
        return export;
    }

    /// <summary>
    /// Copies product name, release id, build number and UBR from the online OS information.
    /// </summary>
    private ExportDeviceModel FillOSInfoData(ExportDeviceModel export, DeviceModel? deviceModel)
    {
        export.OsInfo_ProductName = deviceModel?.OnlineData?.OnlineData?.OsInformation?.ProductName;
        export.OsInfo_ReleaseId = deviceModel?.OnlineData?.OnlineData?.OsInformation?.ReleaseId;
        export.OsInfo_CurrentBuildNumber = deviceModel?.OnlineData?.OnlineData?.OsInformation?.CurrentBuildNumber;
        export.OsInfo_UBR = deviceModel?.OnlineData?.OnlineData?.OsInformation?.UBR;
        return export;
    }

    /// <summary>
    /// Copies the main display width, height and DPI from the online display data. This is the last
    /// section called by CreateExportDeviceModelAsync.
    /// </summary>
    private ExportDeviceModel FillDisplayData(ExportDeviceModel export, DeviceModel? deviceModel)
    {
        export.DisplayData_MainDisplayWidth = deviceModel?.OnlineData?.OnlineData?.DisplayData?.MainDisplayWidth;
        export.DisplayData_MainDisplayHeight = deviceModel?.OnlineData?.OnlineData?.DisplayData?.MainDisplayHeight;
        export.DisplayData_MainDisplayDPI = deviceModel?.OnlineData?.OnlineData?.DisplayData?.MainDisplayDPI;
        return export;
    }
}
