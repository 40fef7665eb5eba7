/*
 * Builds a fixed, in-memory sample device for the device view, with no database or service access.
 * The constructor fills in an online device with its network settings, online write filter figures
 * and a shell version, a synchronization time set to now, and offline shell settings that cover
 * mouse, proxy and global options and two license key entries. The caption property passes a
 * localized resource string through.
 */
using System;
using VisuNetCC.Db.Models;
using VisuNetCC.Models;
using VisuNetCC.Properties;
using VisuNetServiceContracts;
using VisuNetServiceContracts.DataTypes;

namespace VisuNetCC.Views.Device
{
    public class DeviceViewModelDesignTime
    {
        public DeviceViewModelDesignTime()
        {
            // OnlineData and OfflineData are not assigned here, so the lines below rely on
            // XmlRMDevice creating them itself.
            RMDevice = new XmlRMDevice
            {
                Name = "Testg1",
                HostName = "Testg1",
                Port = 8023,
                Status = ConnectionStatus.Online,
            };

            // The write filter figures fit together: consumption 100 plus available space 900
            // equals the size of 1000.
            RMDevice.OnlineData.DeviceOnlineData = new DeviceOnlineData
            {
                ShellVersion = "4.0",
                UnifiedWriteFilterOnlineData = new UnifiedWriteFilterOnlineDataContract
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
            // Set to the current time, so the sample always counts as already synchronized.
            RMDevice.OfflineData.LastSynchronizationTime = DateTime.Now;

            // The two license key entries are identical strings, so the sample carries a
            // duplicated key.
            RMDevice.OfflineData.ShellInformationData = new RMShellInformation
            {
                CurrentLanguage = "en-US",
                DesktopSharingEnabled = true,
                DesktopSharingScreen = 0,

                GlobalSettings = new GlobalSettingsDataContract
                {
                    EnablePowerButtonRestart = true,
                    EnablePowerButtonShutdown = true,
                    EnablePowerButtonPowerOffDisplay = true,
                    OskOpenAtStartup = false,
                    EnableLoggingSettings = false,
                    PrevisTimeoutMinutes = 30,
                    PrevisContrast = 15,
                    SelectedTouchScreenView = "ELOTouchSettings",
                },

                MouseSettings = new MouseSettingsDataContracts
                {
                    CursorSpeed = 10,
                    DoubleClickTime = 200,
                    IsSwapRightLeftButtonsEnabled = false,
                    IsVanishEnabled = false,
                    IsSonarEnabled = true,
                    IsUsbEnhancementEnabled = true,
                },

                ProxySettings = new ProxySettingsDataContract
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

                LicenseKeys = new[]
                {
                    // ReSharper disable StringLiteralTypo
                    "2100-0000-0000-07d0-0400-e522",
                    "2100-0000-0000-07d0-0400-e522",
                    // ReSharper restore StringLiteralTypo
                },
            }; // End ProfileData shellInformation
        }

        /// <summary>
        /// Holds the sample device built by the constructor; the view binds to it.
        /// </summary>
        public XmlRMDevice RMDevice { get; set; }

        /// <summary>
        /// Passes the localized caption text through from the Strings resources.
        /// </summary>
        public string CaptionRMShellAndImageVersion => Strings.DeviceViewModel_CaptionRMShellAndImageVersionAvailable;
    }
}
