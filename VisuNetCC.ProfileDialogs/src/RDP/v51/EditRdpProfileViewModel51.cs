/*
 * View model behind the edit dialog for an RDP connection profile: the profile's settings are
 * properties, most tagged XmlSetting, and the constructor calls the base Load once the base
 * constructor has run. Picking a NetworkConnectionType overwrites the six visual-experience flags
 * and EnablePerformanceFlags with a preset, and switching LifenessCheckEnabled on clears
 * EnableAutoReconnect, so those two setters change other settings as a side effect. The stored
 * password never reaches the UI: UserPasswordInUi shows a placeholder and copies only real edits
 * into the encrypted UserPassword. The indexer keeps the base validation result and adds a custom
 * message for a RemotePort below 1.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Eventing.Reader;
using VisuNetCC.ProfileDialogs.Common;
using VisuNetCC.ProfileDialogs.RDP.v12.Enum;
using VisuNetCC.ProfileDialogs.RDP.v51.Enum;
using VisuNetCC.Views.RMDevices.DataTypes;

namespace VisuNetCC.ProfileDialogs.RDP.v51
{
    public class EditRdpProfileViewModel51 : EditProfileBaseViewModel, IProfilePasswordChangeable
    {
        /// <summary>
        /// Cache for UserPasswordInUi; null means it has not been read yet, and the first read
        /// fills it from UserPassword.
        /// </summary>
        private string userPasswordInUi;

        public EditRdpProfileViewModel51(ProfileItem profile, int deviceId)
            : base(profile, deviceId)
        {
            // Called after the base constructor has received profile and deviceId; nothing else in
            // this constructor follows it.
            Load();
        }

        [XmlSetting] public virtual string RemoteServer { get; set; }
        [XmlSetting] public virtual int    RemotePort { get; set; }
        [XmlSetting] public virtual string UserName { get; set; }

        /// <summary>
        /// The only setting in this class marked Encrypted; within this class it is assigned only
        /// by the UserPasswordInUi setter.
        /// </summary>
        [XmlSetting(XmlSettingsOptions.Encrypted)]
        // Encrypt password for database
        public virtual string UserPassword { get; set; }


        /// <summary>
        /// Value offered for editing in place of the real password. Example: with UserPassword
        /// "abc" the first read yields PasswordPlaceholder; if that placeholder is written back
        /// unchanged the setter ignores it and "abc" is kept, while writing "xyz" stores "xyz" in
        /// UserPassword.
        /// </summary>
        public virtual string UserPasswordInUi
        {
            get
            {
                // Evaluated only while the cache is null, so a later change to UserPassword made
                // outside this property's setter does not change what this getter returns.
                if (userPasswordInUi == null)
                {
                    userPasswordInUi = String.IsNullOrEmpty(UserPassword) ? String.Empty : PasswordPlaceholder;
                }

                return userPasswordInUi;
            }

            set
            {
                // Null and the placeholder are dropped so the stored password survives a round
                // trip of the placeholder; an empty string is not dropped, so it clears
                // UserPassword and the cache.
                if (value != null && value != PasswordPlaceholder)
                {
                    // UserPassword is written first, so it already holds the new value when
                    // SetProperty runs.
                    UserPassword = value;
                    SetProperty(ref userPasswordInUi, value, nameof(UserPasswordInUi));
                }
            }
        }

        /// <summary>
        /// Has no XmlSetting attribute, unlike the settings around it; in this class only the
        /// NetworkConnectionType setter assigns it.
        /// </summary>
        public virtual bool EnablePerformanceFlags { get; set; }

        private RdpNetworkConnectionTypeEnum   _networkConnectionType;

        /// <summary>
        /// Its setter overwrites the six visual flags and EnablePerformanceFlags, so when settings
        /// are applied this property must be assigned before those flags, or their stored values
        /// are replaced by the preset; the attribute carries the LoadFirst option.
        /// </summary>
        [XmlSetting(XmlSettingsOptions.LoadFirst)]
        public RdpNetworkConnectionTypeEnum NetworkConnectionType
        {
            get
            {
                return _networkConnectionType;
            }
            set
            {
                // Presets go from fewest to most visual effects: Modem turns all six flags off,
                // LowSpeedBroadband keeps only visual styles, HighSpeedBroadband and Satellite add
                // desktop composition, and LAN, WAN and AutoDetect turn all six on. A value not
                // listed here leaves every flag as it was.
                switch (value)
                {
                    case RdpNetworkConnectionTypeEnum.Modem:
                        this.DesktopBackgroundEnabled = false;
                        this.FontSmoothingEnabled = false;
                        this.DesktopCompositionEnabled = false;
                        this.ShowWindowContentsWhileDraggingEnabled = false;
                        this.MenuAndWindowAnimationEnabled = false;
                        this.VisualStylesEnabled = false;
                        this.EnablePerformanceFlags = true;
                        break;
                    case RdpNetworkConnectionTypeEnum.LowSpeedBroadband:
                        this.DesktopBackgroundEnabled = false;
                        this.FontSmoothingEnabled = false;
                        this.DesktopCompositionEnabled = false;
                        this.ShowWindowContentsWhileDraggingEnabled = false;
                        this.MenuAndWindowAnimationEnabled = false;
                        this.VisualStylesEnabled = true;
                        this.EnablePerformanceFlags = true;
                        break;
                    case RdpNetworkConnectionTypeEnum.HighSpeedBroadband:
                    case RdpNetworkConnectionTypeEnum.Satellite:
                        this.DesktopBackgroundEnabled = false;
                        this.FontSmoothingEnabled = false;
                        this.DesktopCompositionEnabled = true;
                        this.ShowWindowContentsWhileDraggingEnabled = false;
                        this.MenuAndWindowAnimationEnabled = false;
                        this.VisualStylesEnabled = true;
                        this.EnablePerformanceFlags = true;
                        break;
                    case RdpNetworkConnectionTypeEnum.LAN:
                    case RdpNetworkConnectionTypeEnum.WAN:
                        this.DesktopBackgroundEnabled = true;
                        this.FontSmoothingEnabled = true;
                        this.DesktopCompositionEnabled = true;
                        this.ShowWindowContentsWhileDraggingEnabled = true;
                        this.MenuAndWindowAnimationEnabled = true;
                        this.VisualStylesEnabled = true;
                        this.EnablePerformanceFlags = true;
                        break;
                    case RdpNetworkConnectionTypeEnum.AutoDetect:
                        this.DesktopBackgroundEnabled = true;
                        this.FontSmoothingEnabled = true;
                        this.DesktopCompositionEnabled = true;
                        this.ShowWindowContentsWhileDraggingEnabled = true;
                        this.MenuAndWindowAnimationEnabled = true;
                        this.VisualStylesEnabled = true;
                        // AutoDetect is the only preset that clears EnablePerformanceFlags.
                        this.EnablePerformanceFlags = false;
                        break;
                }

                // The value is stored and the notification raised on every assignment, even of the
                // same value; the flags changed above get no notification from this setter.
                _networkConnectionType = value;
                this.RaisePropertyChanged(nameof(NetworkConnectionType));
            }
        }

        [XmlSetting] public virtual bool DesktopBackgroundEnabled { get; set; }
        [XmlSetting] public virtual bool FontSmoothingEnabled { get; set; }
        [XmlSetting] public virtual bool DesktopCompositionEnabled { get; set; }
        [XmlSetting] public virtual bool ShowWindowContentsWhileDraggingEnabled { get; set; }
        [XmlSetting] public virtual bool MenuAndWindowAnimationEnabled { get; set; }
        [XmlSetting] public virtual bool VisualStylesEnabled { get; set; }

        /// <summary>
        /// Backing field for LifenessCheckEnabled, which needs an explicit setter to couple it with
        /// EnableAutoReconnect.
        /// </summary>
        private bool _lifenessCheckEnabled;
        [XmlSetting]
        public virtual bool LifenessCheckEnabled
        {
            get
            {
                return _lifenessCheckEnabled;
            }

            set
            {
                // Acts only on a real change, so assigning the current value neither notifies nor
                // touches EnableAutoReconnect.
                if (value != _lifenessCheckEnabled)
                {
                    _lifenessCheckEnabled = value;
                    RaisePropertyChanged(nameof(LifenessCheckEnabled));
                    // The coupling is one-way: turning the check on forces EnableAutoReconnect
                    // off, turning it off leaves EnableAutoReconnect as it is, and setting
                    // EnableAutoReconnect never changes this flag.
                    if (value)
                    {
                        this.EnableAutoReconnect = false;
                    }
                }
            }
        }

        [XmlSetting] public virtual bool EnableAutoReconnect { get; set; }

        [XmlSetting] public virtual int MaxReconnectAttempts { get; set; }

        [XmlSetting] public virtual bool EnableKeepAlive { get; set; }

        [XmlSetting] public virtual int KeepAliveIntervalSeconds { get; set; }

        [XmlSetting] public virtual bool EnableIdleTimeout { get; set; }

        [XmlSetting] public virtual int IdleTimeoutMinutes { get; set; }

        [XmlSetting] public virtual bool ConnectToAdministerServer { get; set; }
        [XmlSetting] public virtual bool BlockClose { get; set; }
        [XmlSetting] public virtual bool Fullscreen { get; set; }
        [XmlSetting(XmlSettingsOptions.Optional)] public virtual string DisplayScreenDeviceName { get; set; }
        [XmlSetting] public virtual RdpColorDepthEnum ColorDepth { get; set; }
        [XmlSetting] public virtual bool EnableSmartSizing { get; set; }
        [XmlSetting] public virtual bool DisplayConnectionBar { get; set; }
        [XmlSetting] public virtual bool DoubleClickDetect { get; set; }
        [XmlSetting] public virtual int DesktopWidth { get; set; }
        [XmlSetting] public virtual int DesktopHeight { get; set; }
        [XmlSetting] public virtual bool EnableMultiMonitor { get; set; }
        [XmlSetting] public virtual ApplyWindowsKeyCombinationsEnum ApplyWindowsKeyCombinations { get; set; }
        [XmlSetting] public virtual bool RedirectPrinters { get; set; }
        [XmlSetting] public virtual bool RedirectClipboard { get; set; }
        [XmlSetting] public virtual bool RedirectSmartCards { get; set; }
        [XmlSetting] public virtual bool RedirectPorts { get; set; }
        [XmlSetting] public virtual bool RedirectPnpDevices { get; set; }
        [XmlSetting] public virtual bool RedirectDrives { get; set; }

        [XmlSetting]
        public virtual bool                   RedirectDynamicDrives { get; set; }

        [XmlSetting] public virtual string                            StartProgram { get; set; }

        /*client authenication&LoadBalanceInfo*/
        [XmlSetting]
        public virtual AuthenticationLevelEnum AuthenticationLevel { get; set; }

        [XmlSetting] public virtual bool EnableCredSspSupport { get; set; }

        [XmlSetting]
        public virtual string                    LoadBalanceInfo { get; set; }

        [XmlSetting]
        public virtual RdpAudioRedirectionEnum AudioRedirection { get; set; }

        [XmlSetting]
		public virtual bool                      AudioCaptureRedirection { get; set; }

        /// <summary>
        /// Per-property validation: the base result is returned unchanged for every column except
        /// RemotePort.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                // At first, call base validation routine
                // (all validator attributes defined at public properties will be checked)
                string result = base[columnName];

                if (columnName == nameof(RemotePort))
                {
                    // Example: RemotePort 0 or -5 replaces any base message with the port error;
                    // 3389 returns the base result as it is.
                    if (RemotePort < 1)
                    {
                        // Overwrite error field with custom message
                        result = Properties.Strings.PortMustBePositiveInteger_ErrorMessage;
                    }
                }
                return result;
            }
        }
    }
}
