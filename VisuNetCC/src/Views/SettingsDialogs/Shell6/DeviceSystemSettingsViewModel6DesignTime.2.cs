/*
 * Subclasses the device system settings view model with a parameterless constructor that fills it
 * with fixed sample values. Mouse, keyboard, proxy and security fields are set on data objects the
 * base already holds, while the adapter list, global settings and language list are replaced
 * outright.
 */
using System.Collections.Generic;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetServiceContracts;

namespace VisuNetCC.Views.SettingsDialogs.Shell6
{
    public class DeviceSystemSettingsViewModel6DesignTime : DeviceSystemSettingsViewModel6
    {
        /// <summary>
        /// Passes 0 and null to the base constructor, and the lines below set properties on
        /// MouseSettingsData and the other data objects without creating them. Under these
        /// arguments the base must leave those objects non-null, or this constructor throws a
        /// NullReferenceException.
        /// </summary>
        public DeviceSystemSettingsViewModel6DesignTime()
            : base(0, null)
        {
            MouseSettingsData.CursorSpeed = 10;
            MouseSettingsData.DoubleClickTime = 200;
            MouseSettingsData.IsSwapRightLeftButtonsEnabled = false;
            MouseSettingsData.IsVanishEnabled = false;
            MouseSettingsData.IsSonarEnabled = false;
            MouseSettingsData.IsUsbEnhancementEnabled = true;

            // CurrentInputLanguage is set to the only entry in AvailableInputLanguages, so the
            // current value is a member of the available list.
            KeyboardSettingsData.AvailableInputLanguages = new List<string> { "US" };
            KeyboardSettingsData.CurrentInputLanguage = "US";
            KeyboardSettingsData.CursorBlinkRate = 500;
            KeyboardSettingsData.RepeatDelay = 2;
            KeyboardSettingsData.RepeatRate = 10;
            KeyboardSettingsData.EnableCursorBlink = true;

            // Only the shared server and its port 8080 carry values, while the per-protocol hosts
            // stay empty with ports 0, alongside ProxyOneForAllEnabled set to true.
            ProxySettingsData.ProxyServer = "192.168.180.5";
            ProxySettingsData.ProxyOverride = string.Empty;
            ProxySettingsData.ProxyEnabled = true;
            ProxySettingsData.ProxyHttp = string.Empty;
            ProxySettingsData.ProxyHttps = string.Empty;
            ProxySettingsData.ProxyFtp = string.Empty;
            ProxySettingsData.ProxySocks = string.Empty;
            ProxySettingsData.ProxyOneForAllEnabled = true;
            ProxySettingsData.ProxyServerPort = 8080;
            ProxySettingsData.ProxyHttpPort = 0;
            ProxySettingsData.ProxyHttpsPort = 0;
            ProxySettingsData.ProxyFtpPort = 0;
            ProxySettingsData.ProxySocksPort = 0;
            ProxySettingsData.ProxyIgnoreLocalhostEnabled = false;

            SecuritySettingsData.AreUsbDrivesEnabled = true;
            SecuritySettingsData.IsFirewallEnabled = false;

            // Assigns a new one-element array rather than adding to the existing property value.
            NetworkAdapterInfo = new NetworkAdapterInformationViewModel[]
            {
                new NetworkAdapterInformationViewModel
                   {
                       AutomaticDNS = true,
                       DefaultGateway = "192.168.180.254",
                       Dhcp = true,
                       DhcpDnsServer = "8.8.8.8",
                       DnsServer = "8.8.8.8",
                       IpAddress = "127.0.0.1",
                       MacAddress = "ab:cd:ef:01:23:45",
                       NetworkAdapterDescription = "Local Area Connection",
                       NetworkAdapterName = "Local Area Connection",
                       NetworkInterfaceId = "ID",
                       SubnetMask = "255.255.255.0",
                   },
            };

            // A new contract replaces the whole object, so any member not listed here keeps its
            // default value.
            GlobalSettingsData = new GlobalSettingsDataContract
            {
                EnablePowerButtonRestart = true,
                EnablePowerButtonShutdown = true,
                EnablePowerButtonPowerOffDisplay = true,
                OskOpenAtStartup = false,
                EnableLoggingSettings = false,
                PrevisTimeoutMinutes = 0,
                PrevisContrast = 10,
                SelectedTouchScreenView = "ELOTouchSettings",
            };

            // Replaced by a new collection of three entries: an empty string first, then two
            // culture names.
            AvailableLanguages = new System.Collections.ObjectModel.ObservableCollection<string>
            {
                string.Empty, "en-US", "de-DE",
            };

            IsDesktopSharingEnabled = true;
            DesktopSharingShareDisplay = 0;
        }
    }
}
