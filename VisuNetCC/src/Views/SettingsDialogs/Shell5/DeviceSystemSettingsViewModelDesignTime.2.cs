/*
 * Fills the view model with fixed sample values for mouse, keyboard, proxy, security, passwords,
 * one network adapter, global settings, languages and desktop sharing. Everything happens in the
 * constructor, after the base constructor has run with 0 and null. No values are read from
 * anywhere else.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Resources;
using VisuNetCC.Controls;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC.Views.SettingsDialogs.Network;
using VisuNetCC.Views.SettingsDialogs.SingleSignOn;
using VisuNetServiceContracts;

namespace VisuNetCC.Views.SettingsDialogs.Shell5
{
    public class DeviceSystemSettingsViewModelDesignTime : DeviceSystemSettingsViewModel5
    {
        /// <summary>
        /// The base constructor runs before this body. The mouse, keyboard, proxy and security data
        /// objects are changed in place rather than replaced, so the base must already have created
        /// them.
        /// </summary>
        public DeviceSystemSettingsViewModelDesignTime() : base(0, null)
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

            // Only the single proxy server entry carries a host and port (8080), matching
            // ProxyOneForAllEnabled being true. The per-protocol hosts stay empty and their ports
            // zero.
            ProxySettingsData.ProxyServer = "192.168.180.5";
            ProxySettingsData.ProxyOverride = String.Empty;
            ProxySettingsData.ProxyEnabled = true;
            ProxySettingsData.ProxyHttp = String.Empty; 
            ProxySettingsData.ProxyHttps = String.Empty;
            ProxySettingsData.ProxyFtp = String.Empty;
            ProxySettingsData.ProxySocks = String.Empty;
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

            // A one-element array, so anything listing adapters sees exactly one entry.
            NetworkAdapterInfo = new NetworkAdapterInformationViewModel[]
            {
                new NetworkAdapterInformationViewModel()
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
                    SubnetMask = "255.255.255.0"
                }
            };

            // This replaces the whole contract object. Any property not set in this initializer
            // keeps its type's default value.
            GlobalSettingsData = new GlobalSettingsDataContract()
            {
                EnablePowerButtonRestart = true,
                EnablePowerButtonShutdown = true,
                EnablePowerButtonPowerOffDisplay = true,
                OskOpenAtStartup = false,
                EnableLoggingSettings = false,
                PrevisTimeoutMinutes = 0.0,
                PrevisContrast = 10,
                SelectedTouchScreenView = "ELOTouchSettings",
            };

            // Three entries: an empty string first, followed by two culture names.
            AvailableLanguages = new ObservableCollection<string>(new string[] { string.Empty, "en-US", "de-DE" });

            IsDesktopSharingEnabled = true;
            DesktopSharingShareDisplay = 0;

            // These two flags are set to true so that the settings they govern are shown.
            ShowShowVolumnMixerSetting = true;
            ShowOskButtonOpenAtStartupSettting = true;
        }
    }
}
