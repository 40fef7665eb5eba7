/*
 * Fills a settings view model with fixed sample values so it can be built without reading any real
 * device. The constructor first runs the base constructor, then overwrites the mouse, keyboard,
 * proxy, security, network, global, language and desktop-sharing properties one group after
 * another. The groups are set independently, so their order does not matter.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using VisuNetCC.Views.RMDevices.DataTypes;

namespace VisuNetCC.Views.SettingsDialogs.Shell5
{
    public class DeviceSystemSettingsViewModelDesignTime : DeviceSystemSettingsViewModel5
    {
        public DeviceSystemSettingsViewModelDesignTime()
            : base( 0, null )
        {
            MouseSettingsData.CursorSpeed = 10;
            MouseSettingsData.DoubleClickTime = 200;
            MouseSettingsData.IsSwapRightLeftButtonsEnabled = false;
            MouseSettingsData.IsVanishEnabled = false;
            MouseSettingsData.IsSonarEnabled = false;
            MouseSettingsData.IsUsbEnhancementEnabled = true;

            KeyboardSettingsData.AvailableInputLanguages = new List<string>() { "US" };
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

            // The one-for-all flag is on, and only ProxyServer with port 8080 carries values.
            // Every per-protocol server stays empty with port 0.
            ProxySettingsData.ProxyOneForAllEnabled = true;
            ProxySettingsData.ProxyServerPort = 8080;
            ProxySettingsData.ProxyHttpPort = 0;
            ProxySettingsData.ProxyHttpsPort = 0;
            ProxySettingsData.ProxyFtpPort = 0;
            ProxySettingsData.ProxySocksPort = 0;
            ProxySettingsData.ProxyIgnoreLocalhostEnabled = false;

            SecuritySettingsData.AreUsbDrivesEnabled = true;
            SecuritySettingsData.IsFirewallEnabled = false;
            AdministratorPassword = "foo";
            EngineerPassword = "foo";
            // The array is replaced as a whole and holds exactly one adapter entry.
            NetworkAdapterInfo = new NetworkAdapterInformationViewModel[]
            {
                new NetworkAdapterInformationViewModel()
                {
                    AutomaticDNS = true,
                    DefaultGateway = "192.168.180.254",
                    Dhcp = true,
                    DhcpDnsServer = "8.8.8.8",
                    DnsServer = "8.8.8.8",
                    IpAddress= "127.0.0.1",
                    MacAddress = "ab:cd:ef:01:23:45",
                    NetworkAdapterDescription = "Local Area Connection",
                    NetworkAdapterName = "Local Area Connection",
                    NetworkInterfaceId = "ID",
                    SubnetMask = "255.255.255.0",
                }
            };

            // A new contract object replaces GlobalSettingsData rather than changing fields of an
            // existing instance.
            GlobalSettingsData = new VisuNetServiceContracts.GlobalSettingsDataContract()
            {
                EnablePowerButtonRestart = true,
                EnablePowerButtonShutdown = true,
                EnablePowerButtonPowerOffDisplay = true,
                OskOpenAtStartup = false,
                EnableLoggingSettings = false,
                PrevisTimeoutMinutes = 0,
                PrevisContrast = 10,
                SelectedTouchScreenView = "ELOTouchSettings"
            };

            // An ObservableCollection raises change notifications when items are later added or
            // removed.
            AvailableLanguages = new ObservableCollection<string>(new string[] { string.Empty, "en-US", "de-DE" });

            IsDesktopSharingEnabled = true;
            DesktopSharingShareDisplay = 0;


            ShowShowVolumnMixerSetting = true;
            ShowOskButtonOpenAtStartupSettting = true;
        }
    }
}
