/*
 * Holds the editable settings of an RDP connection profile: connection, display, redirection,
 * reconnect, security and audio values, most tagged with XmlSetting. The constructor passes the
 * profile item and device id to EditProfileBaseViewModel and records whether the IoC-resolved
 * LicenseChecker grants that device a pro license. Picking a NetworkConnectionType applies a
 * visual-effect preset, enabling LifenessCheckEnabled clears EnableAutoReconnect, and the password
 * is shown masked. The persisted LoadBalanceInfo string is split on load into a mode and an RDS
 * farm name; the farm name setter and the save hook write it back.
 */
using System.Text.RegularExpressions;
using VisuNetCC.Dialogs.Profile.Common;
using VisuNetCC.Dialogs.Profile.RDP.v61.Enum;
using VisuNetCC.Dialogs.Profile.Properties;
using VisuNetCC.ProfileDialogs.Services;
using Strings = VisuNetCC.Dialogs.Profile.Properties.Strings;

namespace VisuNetCC.Dialogs.Profile.RDP.v61
{
    public class EditRdpProfileViewModel61 : EditProfileBaseViewModel, IProfilePasswordChangeable
    {
        /// <summary>
        /// The LicenseChecker is only a local here, so just the boolean result is kept; it checks
        /// the same deviceId given to the base constructor.
        /// </summary>
        public EditRdpProfileViewModel61(Views.RMDevices.DataTypes.ProfileItem profile, int deviceId)
            : base(profile, deviceId)
        {
            var licenseChecker = Infrastructure.IoC.Instance.Get<LicenseChecker>();
            HasProLicense = licenseChecker.RmHasProLicense(deviceId);
        }

        [Shared.Common.XmlSetting]
        public virtual string RemoteServer { get; set; }

        [Shared.Common.XmlSetting]
        public virtual int RemotePort { get; set; }

        [Shared.Common.XmlSetting]
        public virtual string UserName { get; set; }

        private string userPasswordInUi;

        /// <summary>
        /// The persisted password, using the EncryptedString option; UserPasswordInUi is the face
        /// the UI edits.
        /// </summary>
        [Shared.Common.XmlSetting(Shared.Common.XmlSettingsOptions.EncryptedString)]
        public virtual string UserPassword { get; set; }
        public virtual string UserPasswordInUi
        {
            get
            {
                if (userPasswordInUi == null)
                {
                    // Cached on first read, so a stored password appears as "(XXXXX)" and a null
                    // or empty one as an empty string.
                    userPasswordInUi = string.IsNullOrEmpty(UserPassword) ? string.Empty : "(XXXXX)";
                }
                return userPasswordInUi;
            }
            set
            {
                // Skips null and the unchanged mask, so the stored password survives a write-back
                // of "(XXXXX)"; an empty string does clear it.
                if (value != null && value != "(XXXXX)")
                {
                    UserPassword = value;
                    SetProperty(ref userPasswordInUi, value, nameof(UserPasswordInUi));
                }
            }
        }

        public virtual bool EnablePerformanceFlags { get; set; }

        private RdpNetworkConnectionTypeEnum _networkConnectionType;

        [Shared.Common.XmlSetting(Shared.Common.XmlSettingsOptions.Integer)]
        public RdpNetworkConnectionTypeEnum NetworkConnectionType
        {
            get { return _networkConnectionType; }
            set
            {
                // Overwrites the six visual-effect flags and EnablePerformanceFlags with a preset
                // on every set, even when the type is unchanged. Modem turns everything off, and
                // LowSpeedBroadband keeps only visual styles. Satellite and HighSpeedBroadband add
                // composition, and WAN and LAN turn all effects on. AutoDetect also turns all
                // effects on but is the only case that clears EnablePerformanceFlags.
                switch (value)
                {
                    case RdpNetworkConnectionTypeEnum.Modem:
                        DesktopBackgroundEnabled = false;
                        FontSmoothingEnabled = false;
                        DesktopCompositionEnabled = false;
                        ShowWindowContentsWhileDraggingEnabled = false;
                        MenuAndWindowAnimationEnabled = false;
                        VisualStylesEnabled = false;
                        EnablePerformanceFlags = true;
                        break;
                    case RdpNetworkConnectionTypeEnum.LowSpeedBroadband:
                        DesktopBackgroundEnabled = false;
                        FontSmoothingEnabled = false;
                        DesktopCompositionEnabled = false;
                        ShowWindowContentsWhileDraggingEnabled = false;
                        MenuAndWindowAnimationEnabled = false;
                        VisualStylesEnabled = true;
                        EnablePerformanceFlags = true;
                        break;
                    case RdpNetworkConnectionTypeEnum.Satellite:
                    case RdpNetworkConnectionTypeEnum.HighSpeedBroadband:
                        DesktopBackgroundEnabled = false;
                        FontSmoothingEnabled = false;
                        DesktopCompositionEnabled = true;
                        ShowWindowContentsWhileDraggingEnabled = false;
                        MenuAndWindowAnimationEnabled = false;
                        VisualStylesEnabled = true;
                        EnablePerformanceFlags = true;
                        break;
                    case RdpNetworkConnectionTypeEnum.WAN:
                    case RdpNetworkConnectionTypeEnum.LAN:
                        DesktopBackgroundEnabled = true;
                        FontSmoothingEnabled = true;
                        DesktopCompositionEnabled = true;
                        ShowWindowContentsWhileDraggingEnabled = true;
                        MenuAndWindowAnimationEnabled = true;
                        VisualStylesEnabled = true;
                        EnablePerformanceFlags = true;
                        break;
                    case RdpNetworkConnectionTypeEnum.AutoDetect:
                        DesktopBackgroundEnabled = true;
                        FontSmoothingEnabled = true;
                        DesktopCompositionEnabled = true;
                        ShowWindowContentsWhileDraggingEnabled = true;
                        MenuAndWindowAnimationEnabled = true;
                        VisualStylesEnabled = true;
                        EnablePerformanceFlags = false;
                        break;
                }
                // Stored after the flags, so listeners to this notification see the preset already
                // applied.
                _networkConnectionType = value;
                RaisePropertyChanged(nameof(NetworkConnectionType));
            }
        }

        [Shared.Common.XmlSetting]
        public virtual bool DesktopBackgroundEnabled { get; set; }
        [Shared.Common.XmlSetting]
        public virtual bool FontSmoothingEnabled { get; set; }
        [Shared.Common.XmlSetting]
        public virtual bool DesktopCompositionEnabled { get; set; }
        [Shared.Common.XmlSetting]
        public virtual bool ShowWindowContentsWhileDraggingEnabled { get; set; }
        [Shared.Common.XmlSetting]
        public virtual bool MenuAndWindowAnimationEnabled { get; set; }
        [Shared.Common.XmlSetting]
        public virtual bool VisualStylesEnabled { get; set; }

        public bool HasProLicense { get; private set; }

        private bool _lifenessCheckEnabled;
        [Shared.Common.XmlSetting]
        public virtual bool LifenessCheckEnabled
        {
            get { return _lifenessCheckEnabled; }
            set
            {
                // Acts only on a real change; switching it on forces EnableAutoReconnect off,
                // while switching it off leaves EnableAutoReconnect alone.
                if (value != _lifenessCheckEnabled)
                {
                    _lifenessCheckEnabled = value;
                    RaisePropertyChanged(nameof(LifenessCheckEnabled));

                    if (value)
                    {
                        EnableAutoReconnect = false;
                    }
                }
            }
        }

        [Shared.Common.XmlSetting]
        public virtual bool EnableAutoReconnect { get; set; }

        [Shared.Common.XmlSetting]
        public virtual int MaxReconnectAttempts { get; set; }

        [Shared.Common.XmlSetting]
        public virtual bool EnableKeepAlive { get; set; }

        [Shared.Common.XmlSetting]
        public virtual int KeepAliveIntervalSeconds { get; set; }

        [Shared.Common.XmlSetting]
        public virtual bool EnableIdleTimeout { get; set; }

        [Shared.Common.XmlSetting]
        public virtual int IdleTimeoutMinutes { get; set; }

        [Shared.Common.XmlSetting]
        public virtual bool ConnectToAdministerServer { get; set; }
        [Shared.Common.XmlSetting]
        public virtual bool BlockClose { get; set; }
        [Shared.Common.XmlSetting]
        public virtual bool Fullscreen { get; set; }
        [Shared.Common.XmlSetting(Shared.Common.XmlSettingsOptions.DefaultValue, "")]
        public virtual string DisplayScreenDeviceName { get; set; }

        [Shared.Common.XmlSetting]
        public virtual RdpColorDepthEnum ColorDepth { get; set; }
        [Shared.Common.XmlSetting]
        public virtual bool EnableSmartSizing { get; set; }
        [Shared.Common.XmlSetting]
        public virtual bool DisplayConnectionBar { get; set; }
        [Shared.Common.XmlSetting]
        public virtual bool DoubleClickDetect { get; set; }

        [Shared.Common.XmlSetting]
        public virtual int DesktopWidth { get; set; }
        [Shared.Common.XmlSetting]
        public virtual int DesktopHeight { get; set; }
        [Shared.Common.XmlSetting]
        public virtual bool EnableMultiMonitor { get; set; }
        [Shared.Common.XmlSetting]
        public virtual ApplyWindowsKeyCombinationsEnum ApplyWindowsKeyCombinations { get; set; }
        [Shared.Common.XmlSetting]
        public virtual bool RedirectPrinters { get; set; }
        [Shared.Common.XmlSetting]
        public virtual bool RedirectClipboard { get; set; }
        [Shared.Common.XmlSetting]
        public virtual bool RedirectSmartCards { get; set; }
        [Shared.Common.XmlSetting]
        public virtual bool RedirectPorts { get; set; }
        [Shared.Common.XmlSetting]
        public virtual bool RedirectPnpDevices { get; set; }
        [Shared.Common.XmlSetting]
        public virtual bool RedirectDrives { get; set; }
        [Shared.Common.XmlSetting]
        public virtual bool RedirectDynamicDrives { get; set; }
        [Shared.Common.XmlSetting]
        public virtual string StartProgram { get; set; }

        [Shared.Common.XmlSetting]
        public virtual AuthenticationLevelEnum AuthenticationLevel { get; set; }


        [Shared.Common.XmlSetting]
        public virtual bool EnableCredSspSupport { get; set; }

        [Shared.Common.XmlSetting]
        public virtual bool EnablePluginSupport { get; set; }

        [Shared.Common.XmlSetting]
        public virtual string LoadBalanceInfo { get; set; }

        /// <summary>
        /// One of Disabled, RDSFarmName or LoadBalancerCookie. It is not an XmlSetting value;
        /// UpdateLoadBalancerProperties derives it from LoadBalanceInfo.
        /// </summary>
        private RdpLoadBalancerInfoEnum rdpLoadBalancerInfoMode;

        public RdpLoadBalancerInfoEnum RdpLoadBalancerInfoMode
        {
            get
            {
                return rdpLoadBalancerInfoMode;
            }
            set
            {
                // Changing the mode alone does not touch LoadBalanceInfo. Switching to
                // LoadBalancerCookie keeps whatever string is there, and only a save in Disabled
                // mode clears it.
                SetProperty(ref rdpLoadBalancerInfoMode, value, nameof(RdpLoadBalancerInfoMode));
            }
        }

        private string rdsFarmName;
        public string RDSFarmName
        {
            get
            {
                return rdsFarmName;
            }
            set
            {
                SetProperty(ref rdsFarmName, value, nameof(RDSFarmName));
                LoadBalanceInfo = string.IsNullOrEmpty(value) ? string.Empty : "tsv://MS Terminal Services Plugin.1." + value;
            }
        }

        /// <summary>
        /// Splits a raw LoadBalanceInfo string into mode and farm name. Its setters write
        /// LoadBalanceInfo back as a side effect, so the order of assignments in each branch
        /// matters.
        /// </summary>
        protected void UpdateLoadBalancerProperties(string loadBalancerInfo)
        {
            // A null or empty string means no load balancing. The IsNullOrEmpty test also keeps
            // null away from Regex.Match.
            if (string.IsNullOrEmpty(loadBalancerInfo))
            {
                RdpLoadBalancerInfoMode = RdpLoadBalancerInfoEnum.Disabled;
                RDSFarmName = string.Empty;
                LoadBalanceInfo = string.Empty;
                return;
            }

            const string rdsPattern = @"^tsv:\/\/MS\s+Terminal\s+Services\s+Plugin\.\d+\.(.+)$";
            Match regexMatch = Regex.Match(loadBalancerInfo, rdsPattern);

            if (regexMatch.Success)
            {
                RdpLoadBalancerInfoMode = RdpLoadBalancerInfoEnum.RDSFarmName;
                RDSFarmName = regexMatch.Groups[1].Value;
            }
            else
            {
                RdpLoadBalancerInfoMode = RdpLoadBalancerInfoEnum.LoadBalancerCookie;
                // Clearing the farm name empties LoadBalanceInfo through its setter, so the cookie
                // must be put back afterwards on the next line; swapping these two lines would
                // lose it.
                RDSFarmName = string.Empty;
                LoadBalanceInfo = loadBalancerInfo;
            }
        }

        /// <summary>
        /// Runs after each base load of a property, so the mode and farm name are re-derived from
        /// LoadBalanceInfo as it stands at that moment; a matching farm string is rewritten in
        /// canonical form here.
        /// </summary>
        protected override void AutoLoadProperty(System.Reflection.PropertyInfo prop)
        {
            base.AutoLoadProperty(prop);
            UpdateLoadBalancerProperties(LoadBalanceInfo);
        }

        protected override void AutoSaveProperty(System.Reflection.PropertyInfo prop)
        {
            // Clears LoadBalanceInfo before the base save, so a Disabled profile does not store a
            // leftover farm string or cookie; the other modes save the string unchanged.
            if (RdpLoadBalancerInfoMode == RdpLoadBalancerInfoEnum.Disabled)
            {
                LoadBalanceInfo = string.Empty;
            }
            base.AutoSaveProperty(prop);
        }

        /// <summary>
        /// Adds to the base message for the column. A RemotePort of 0 or below, for example -1,
        /// gets the port error text, and every other column passes through.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                string errorMessage = base[columnName];

                if (columnName == nameof(RemotePort) && RemotePort < 1)
                {
                    errorMessage = Strings.PortMustBePositiveInteger_ErrorMessage;
                }

                return errorMessage;
            }
        }

        [Shared.Common.XmlSetting]
        public virtual RdpAudioRedirectionEnum AudioRedirection { get; set; }

        [Shared.Common.XmlSetting]
        public virtual bool AudioCaptureRedirection { get; set; }
    }
}
