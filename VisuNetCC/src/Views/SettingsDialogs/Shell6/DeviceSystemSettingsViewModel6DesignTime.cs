/*
 * Fills a settings view model with fixed sample values so the settings views have data to show
 * without reading a device. The constructor hands 0 and null to the base view model, then writes
 * every value group in turn: mouse, keyboard, proxy, security, network adapter, global settings,
 * languages and desktop sharing. The mouse, keyboard, proxy and security groups are changed in
 * place, while the adapter list, global settings and language list are replaced with new objects.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace VisuNetCC.Views.SettingsDialogs.Shell6
{
    public class DeviceSystemSettingsViewModel6DesignTime : DeviceSystemSettingsViewModel6
    {
        /// <summary>
        /// The four settings objects are written through without being created here, so they must
        /// already be non-null once the base constructor returns, or the first assignment throws a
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

            KeyboardSettingsData.AvailableInputLanguages = new List<string> { "US" };
            KeyboardSettingsData.CurrentInputLanguage = "US";
            KeyboardSettingsData.CursorBlinkRate = 500;
            KeyboardSettingsData.RepeatDelay = 2;
            KeyboardSettingsData.RepeatRate = 10;
            KeyboardSettingsData.EnableCursorBlink = true;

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

            // Replaces any adapter list the base set up with a collection expression holding
            // exactly one adapter.
            NetworkAdapterInfo =
            [
                new()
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
                }
            ];

            // A fresh settings object is built here, so any global setting not named in this
            // initializer keeps its type's default rather than a value from the base.
            GlobalSettingsData = new()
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

            // The array order is kept, so the empty string comes first, followed by "en-US" and
            // "de-DE".
            AvailableLanguages = new ObservableCollection<string>(new[] { string.Empty, "en-US", "de-DE" });
            IsDesktopSharingEnabled = true;
            DesktopSharingShareDisplay = 0;
        }
    }
}
