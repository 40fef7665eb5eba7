/*
 * Holds the editable settings of an RDP connection profile as bindable properties, most marked
 * XmlSetting, and fills them through the base class's Load in the constructor. Choosing a network
 * connection type rewrites six visual-effect flags and EnablePerformanceFlags as a preset. Turning
 * on the liveness check clears auto-reconnect. The password is edited through a separate UI
 * property that shows a placeholder instead of the stored value. An indexer adds a port check to
 * the base validation, and four small converters give the enums their text from one resource
 * manager.
 */
using DevExpress.Mvvm;
using VisuNetCC.Db;
using VisuNetCC.ProfileDialogs.Common;
using VisuNetCC.ProfileDialogs.Properties;
using VisuNetCC.Resources;
using RMShell5 = VisuNetCC.Resources.RMShell5;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.RDP.v10
{
    public class EditRdpProfileViewModel10 : EditProfileBaseViewModel, IProfilePasswordChangeable
    {
        #region Fields

        /// <summary>
        /// Cached text for the password field; stays null until UserPasswordInUi is first read or
        /// set, then holds the placeholder, an empty string or what the user typed.
        /// </summary>
        private string userPasswordInUi;

        #endregion

        #region XML settings

        [XmlSetting]
        public virtual string RemoteServer { get; set; }

        [XmlSetting]
        public virtual int RemotePort { get; set; }

        [XmlSetting]
        public virtual string UserName { get; set; }

        /// <summary>
        /// The only setting in this class given the Encrypted option; UserPasswordInUi writes
        /// through to it.
        /// </summary>
        [XmlSetting(XmlSettingsOptions.Encrypted)]
        public virtual string UserPassword { get; set; }

        /// <summary>
        /// The getter computes the shown value once and caches it: empty when no password is
        /// stored, otherwise the base class's PasswordPlaceholder, so the stored password itself is
        /// not returned. Example: UserPassword "secret" yields the placeholder on the first read
        /// and every later one until a new value is set.
        /// </summary>
        public virtual string UserPasswordInUi
        {
            get { return userPasswordInUi ?? (userPasswordInUi = string.IsNullOrEmpty(UserPassword) ? string.Empty : PasswordPlaceholder); }
            set
            {
                // Null and the placeholder are ignored, so sending back the unchanged placeholder
                // keeps UserPassword intact; any other text, an empty string included, replaces
                // the stored password and raises a change for this property.
                if (value != null && value != PasswordPlaceholder)
                {
                    UserPassword = value;
                    SetProperty(ref userPasswordInUi, value, nameof(UserPasswordInUi));
                }
            }
        }

        /// <summary>
        /// Not marked XmlSetting; in this class only the NetworkConnectionType setter writes it:
        /// false for AutoDetect, true for every other listed type.
        /// </summary>
        public virtual bool EnablePerformanceFlags { get; set; }

        RdpNetworkConnectionTypeEnum _networkConnectionType;

        /// <summary>
        /// The setter overwrites the six visual flags below, so if it ran after them while loading,
        /// their stored values would be replaced by the preset; the attribute carries the LoadFirst
        /// option.
        /// </summary>
        [XmlSetting(XmlSettingsOptions.LoadFirst)]
        public RdpNetworkConnectionTypeEnum NetworkConnectionType
        {
            get { return _networkConnectionType; }
            set
            {
                // Each listed type applies a preset, from all six flags off for Modem to all on
                // for WAN, LAN and AutoDetect; a value outside these cases leaves the flags
                // untouched. The flags remain plain settable properties, so later edits override
                // the preset.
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
                        // LowSpeedBroadband differs from Modem only by keeping visual styles on.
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
                    // AutoDetect turns every visual flag on but is the one case that sets
                    // EnablePerformanceFlags to false.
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
                // Stored and announced after the flags, with no equality check, so assigning the
                // same type again reapplies its preset and raises the change again.
                _networkConnectionType = value;
                RaisePropertyChanged(nameof(NetworkConnectionType));
            }
        }

        [XmlSetting]
        public virtual bool DesktopBackgroundEnabled { get; set; }

        [XmlSetting]
        public virtual bool FontSmoothingEnabled { get; set; }

        [XmlSetting]
        public virtual bool DesktopCompositionEnabled { get; set; }

        [XmlSetting]
        public virtual bool ShowWindowContentsWhileDraggingEnabled { get; set; }

        [XmlSetting]
        public virtual bool MenuAndWindowAnimationEnabled { get; set; }

        [XmlSetting]
        public virtual bool VisualStylesEnabled { get; set; }

        bool _lifenessCheckEnabled;

        [XmlSetting]
        public virtual bool LifenessCheckEnabled
        {
            get { return _lifenessCheckEnabled; }
            set
            {
                // Only a real change does anything. Switching on raises this property's change and
                // then forces EnableAutoReconnect off; switching off leaves EnableAutoReconnect as
                // it was. Example: setting true while auto-reconnect is on leaves true and false.
                if (value != _lifenessCheckEnabled)
                {
                    _lifenessCheckEnabled = value;
                    RaisePropertyChanged();
                    if (value)
                    {
                        EnableAutoReconnect = false;
                    }
                }
            }
        }

        [XmlSetting]
        public virtual bool EnableAutoReconnect { get; set; }

        [XmlSetting]
        public virtual int MaxReconnectAttempts { get; set; }

        [XmlSetting]
        public virtual bool EnableKeepAlive { get; set; }

        [XmlSetting]
        public virtual int KeepAliveIntervalSeconds { get; set; }

        [XmlSetting]
        public virtual bool EnableIdleTimeout { get; set; }

        [XmlSetting]
        public virtual int IdleTimeoutMinutes { get; set; }

        [XmlSetting]
        public virtual bool ConnectToAdministerServer { get; set; }

        [XmlSetting]
        public virtual bool Fullscreen { get; set; }

        [XmlSetting(XmlSettingsOptions.Optional, "")]
        public virtual string DisplayScreenDeviceName { get; set; }

        [XmlSetting]
        public virtual RdpColorDepthEnum ColorDepth { get; set; }

        [XmlSetting]
        public virtual bool EnableSmartSizing { get; set; }

        [XmlSetting]
        public virtual bool DisplayConnectionBar { get; set; }

        [XmlSetting]
        public virtual bool ConnectionBarPinned { get; set; }

        [XmlSetting]
        public virtual bool EnableMultiMonitor { get; set; }

        [XmlSetting]
        public virtual ApplyWindowsKeyCombinationsEnum ApplyWindowsKeyCombinations { get; set; }

        [XmlSetting]
        public virtual bool RedirectPrinters { get; set; }

        [XmlSetting]
        public virtual bool RedirectClipboard { get; set; }

        [XmlSetting]
        public virtual bool RedirectSmartCards { get; set; }

        [XmlSetting]
        public virtual bool RedirectPorts { get; set; }

        [XmlSetting]
        public virtual bool RedirectPnpDevices { get; set; }

        [XmlSetting]
        public virtual bool RedirectDrives { get; set; }

        [XmlSetting]
        public virtual bool RedirectDynamicDrives { get; set; }

        [XmlSetting]
        public virtual string StartProgram { get; set; }

        [XmlSetting]
        public virtual AuthenticationLevelEnum AuthenticationLevel { get; set; }

        [XmlSetting]
        public virtual bool EnableCredSspSupport { get; set; }

        [XmlSetting]
        public virtual string LoadBalanceInfo { get; set; }

        [XmlSetting]
        public virtual int DesktopWidth { get; set; }

        [XmlSetting]
        public virtual int DesktopHeight { get; set; }

        #endregion

        public EditRdpProfileViewModel10(ProfileItem profile, int deviceId) : base(profile, deviceId)
        {
            Load();
        }

        /// <summary>
        /// Per-column validation starts from the base message and replaces it for RemotePort when
        /// the port is below 1. Example: RemotePort 0 gives the localized PortMustBePositiveInteger
        /// message, while 3389 keeps whatever the base returned.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                var result = base[columnName];
                if (columnName == nameof(RemotePort) && RemotePort < 1)
                {
                    result = Strings.PortMustBePositiveInteger_ErrorMessage;
                }

                return result;
            }
        }
    }

    /// <summary>
    /// Each converter ties one enum type to the localizer base and supplies the same RDPClient enum
    /// resource manager.
    /// </summary>
    class RdpNetworkConnectionTypeEnumConverter : EnumLocalizerTypeConverterBase<RdpNetworkConnectionTypeEnum>
    {
        protected override System.Resources.ResourceManager ResourceManager => RMShell5.RDPClient.Enums.ResourceManager;
    }

    class RdpColorDepthEnumConverter : EnumLocalizerTypeConverterBase<RdpColorDepthEnum>
    {
        protected override System.Resources.ResourceManager ResourceManager => RMShell5.RDPClient.Enums.ResourceManager;
    }

    class AuthenticationLevelEnumConverter : EnumLocalizerTypeConverterBase<AuthenticationLevelEnum>
    {
        protected override System.Resources.ResourceManager ResourceManager => RMShell5.RDPClient.Enums.ResourceManager;
    }

    class ApplyWindowsKeyCombinationsEnumConverter : EnumLocalizerTypeConverterBase<ApplyWindowsKeyCombinationsEnum>
    {
        protected override System.Resources.ResourceManager ResourceManager => RMShell5.RDPClient.Enums.ResourceManager;
    }
}
