/*
 * Builds one device model filled with fixed sample values and exposes it with a caption string, so
 * views bound to a device view model have data to show without a database or a connected device.
 * The constructor first sets the device's connection fields. It then writes the online payload and
 * the offline shell information into the containers the device model holds. The caption is read
 * from the localized string resources on each access.
 */
namespace VisuNetCC.Views.Device
{
    using System;
    using VisuNetServiceContracts;

    public class DeviceViewModelDesignTime
    {
        public DeviceViewModelDesignTime()
        {
            RMDevice = new Models.XmlRMDevice()
            {
                Name = "Testg1",
                HostName = "Testg1",
                Port = 8023,
                Status = Db.Models.ConnectionStatus.Online,
            };

            // Assigns into the OnlineData container of the new device instead of replacing it, so
            // that container must exist once XmlRMDevice is constructed. The write filter figures
            // agree with each other: consumption 100 plus available space 900 equals the size of
            // 1000.
            RMDevice.OnlineData.DeviceOnlineData = new DeviceOnlineData()
            {
                ShellVersion = "4.0",
                UnifiedWriteFilterOnlineData = new UnifiedWriteFilterOnlineDataContract()
                {
                    IsEnabledNextSession = false,
                    IsEnabledCurrentSession = true,
                    Consumption = 100,
                    AvailableSpace = 900,
                    CriticalThreshold = 800,
                    WarningThreshold = 900,
                    Size = 1000,
                    IsInstalled = true,
                },
            };

            // Uses the current local time, so the shown synchronization time differs on every
            // construction.
            RMDevice.OfflineData.LastSynchronizationTime = DateTime.Now;

            // Gives each settings section (global, mouse, proxy) a populated object rather than
            // null, plus two license key entries.
            RMDevice.OfflineData.ShellInformationData = new RMShellInformation
            {
                CurrentLanguage = "en-US",
                DesktopSharingEnabled = true,
                DesktopSharingScreen = 0,
                GlobalSettings = new GlobalSettingsDataContract()
                {
                    EnablePowerButtonRestart = true,
                    EnablePowerButtonShutdown = true,
                    EnablePowerButtonPowerOffDisplay = true,
                    OskOpenAtStartup = false,
                    EnableLoggingSettings = false,
                    PrevisTimeoutMinutes = 30.0,
                    PrevisContrast = 15,
                    SelectedTouchScreenView = "ELOTouchSettings",
                },
                MouseSettings = new MouseSettingsDataContracts()
                {
                    CursorSpeed = 10,
                    DoubleClickTime = 200,
                    IsSwapRightLeftButtonsEnabled = false,
                    IsVanishEnabled = false,
                    IsSonarEnabled = true,
                    IsUsbEnhancementEnabled = true,
                },
                ProxySettings = new ProxySettingsDataContract()
                {
                    ProxyServer = "192.168.180.5",
                    ProxyOverride = "http://www.proxy-override.example",
                    ProxyEnabled = true,
                    ProxyHttp = "192.168.180.6",
                    ProxyHttps = "192.168.180.7",
                    ProxyFtp = "192.168.180.8",
                    ProxySocks = "192.168.180.9",
                    ProxyOneForAllEnabled = false,
                    ProxyServerPort = 8080,
                    ProxyHttpPort = 8081,
                    ProxyHttpsPort = 8082,
                    ProxyFtpPort = 8083,
                    ProxySocksPort = 8084,
                    ProxyIgnoreLocalhostEnabled = true,
                },
                LicenseKeys = new[] { "XXXX-XXXX-XXXX-XXXX-XXXX-XXXX", "XXXX-XXXX-XXXX-XXXX-XXXX-XXXX" },
            };

            new ProfileInformation
            {
                Name = "Test",
                Type = "RdpClientConnection"
            };
        }

        /// <summary>
        /// The class raises no change notification, so replacing the device after binding is not
        /// picked up automatically.
        /// </summary>
        public Models.XmlRMDevice RMDevice { get; set; }

        /// <summary>
        /// Expression-bodied, so the resource string is looked up again on every read.
        /// </summary>
        public string CaptionRMShellAndImageVersion => Properties.Strings.DeviceViewModel_CaptionRMShellAndImageVersionAvailable;
    }
}
