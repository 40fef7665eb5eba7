/*
 * Holds the editable settings of an RDP connection profile: connection, display, redirection,
 * reconnect, security and audio values, most tagged with XmlSetting and some with options such as
 * EncryptedString or Integer. The constructor hands the profile item and device id to
 * EditProfileBaseViewModel, then asks the IoC-resolved LicenseChecker whether that device has a
 * pro license. A few setters tie values together. Picking a NetworkConnectionType overwrites the
 * visual-effect flags with a preset, and turning on LifenessCheckEnabled switches
 * EnableAutoReconnect off. The password is shown through a masked UI property, and the indexer
 * adds a port check on top of the base class's per-column validation.
 */
using System;
using VisuNetCC.Dialogs.Profile.Common;
using VisuNetCC.Dialogs.Profile.RDP.v52.Enum;
using VisuNetCC.Dialogs.Profile.Properties;
using VisuNetCC.ProfileDialogs.Services;
using Strings = VisuNetCC.Dialogs.Profile.Properties.Strings;

namespace VisuNetCC.Dialogs.Profile.RDP.v52
{
    public class EditRdpProfileViewModel52 : EditProfileBaseViewModel, IProfilePasswordChangeable
    {
        /// <summary>
        /// Resolved from the IoC container in the constructor and kept for the life of the view
        /// model.
        /// </summary>
        readonly LicenseChecker licenseChecker;

        /// <summary>
        /// The base constructor runs first; the license lookup then uses the same deviceId.
        /// HasProLicense is fixed from here on, since its setter is private and nothing else in the
        /// class writes it.
        /// </summary>
        public EditRdpProfileViewModel52(Views.RMDevices.DataTypes.ProfileItem profile, int deviceId)
            : base(profile, deviceId)
        {
            licenseChecker = Infrastructure.IoC.Instance.Get<LicenseChecker>();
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
        /// The real password and the persisted one, using the EncryptedString option; the UI edits
        /// it only through UserPasswordInUi.
        /// </summary>
        [Shared.Common.XmlSetting(Shared.Common.XmlSettingsOptions.EncryptedString)]
        public virtual string UserPassword { get; set; }
        public virtual string UserPasswordInUi
        {
            get
            {
                // On first read, a stored password is shown as the fixed mask "(XXXXX)" instead of
                // its text, and a null or empty one as an empty string. The result is cached, so a
                // later direct change to UserPassword does not change what is shown.
                if (userPasswordInUi == null)
                {
                    userPasswordInUi = string.IsNullOrEmpty(UserPassword) ? string.Empty : "(XXXXX)";
                }
                return userPasswordInUi;
            }
            set
            {
                // Null and the mask itself are ignored, so writing back the untouched "(XXXXX)"
                // cannot replace the stored password with the mask. Any other text, including an
                // empty string, becomes the new UserPassword; typing "abc" sets both UserPassword
                // and the display to "abc".
                if (value != null && value != "(XXXXX)")
                {
                    UserPassword = value;
                    SetProperty(ref userPasswordInUi, value, nameof(UserPasswordInUi));
                }
            }
        }

        /// <summary>
        /// Carries no XmlSetting attribute; within this class it is written only by the
        /// connection-type presets below.
        /// </summary>
        public virtual bool EnablePerformanceFlags
        { get; set; }

        private v12.Enum.RdpNetworkConnectionTypeEnum _networkConnectionType;

        [Shared.Common.XmlSetting(Shared.Common.XmlSettingsOptions.Integer)]
        public v12.Enum.RdpNetworkConnectionTypeEnum NetworkConnectionType
        {
            get { return _networkConnectionType; }
            set
            {
                // Each listed type applies a fixed preset to the six visual-effect flags and
                // EnablePerformanceFlags. There is no equality check, so setting the current type
                // again still overwrites flags the user changed since. A value outside the listed
                // cases leaves the flags as they were but is still stored.
                switch (value)
                {
                    // Modem switches every visual effect off.
                    case v12.Enum.RdpNetworkConnectionTypeEnum.Modem:
                        DesktopBackgroundEnabled = false;
                        FontSmoothingEnabled = false;
                        DesktopCompositionEnabled = false;
                        ShowWindowContentsWhileDraggingEnabled = false;
                        MenuAndWindowAnimationEnabled = false;
                        VisualStylesEnabled = false;
                        EnablePerformanceFlags = true;
                        break;
                    // Like Modem, except that visual styles stay on.
                    case v12.Enum.RdpNetworkConnectionTypeEnum.LowSpeedBroadband:
                        DesktopBackgroundEnabled = false;
                        FontSmoothingEnabled = false;
                        DesktopCompositionEnabled = false;
                        ShowWindowContentsWhileDraggingEnabled = false;
                        MenuAndWindowAnimationEnabled = false;
                        VisualStylesEnabled = true;
                        EnablePerformanceFlags = true;
                        break;
                    // Satellite and HighSpeedBroadband share a preset in which only composition
                    // and visual styles are on.
                    case v12.Enum.RdpNetworkConnectionTypeEnum.Satellite:
                    case v12.Enum.RdpNetworkConnectionTypeEnum.HighSpeedBroadband:
                        DesktopBackgroundEnabled = false;
                        FontSmoothingEnabled = false;
                        DesktopCompositionEnabled = true;
                        ShowWindowContentsWhileDraggingEnabled = false;
                        MenuAndWindowAnimationEnabled = false;
                        VisualStylesEnabled = true;
                        EnablePerformanceFlags = true;
                        break;
                    // WAN and LAN turn all six effects on and keep EnablePerformanceFlags true.
                    case v12.Enum.RdpNetworkConnectionTypeEnum.WAN:
                    case v12.Enum.RdpNetworkConnectionTypeEnum.LAN:
                        DesktopBackgroundEnabled = true;
                        FontSmoothingEnabled = true;
                        DesktopCompositionEnabled = true;
                        ShowWindowContentsWhileDraggingEnabled = true;
                        MenuAndWindowAnimationEnabled = true;
                        VisualStylesEnabled = true;
                        EnablePerformanceFlags = true;
                        break;
                    // AutoDetect also turns every effect on, but it is the only case that sets
                    // EnablePerformanceFlags to false.
                    case v12.Enum.RdpNetworkConnectionTypeEnum.AutoDetect:
                        DesktopBackgroundEnabled = true;
                        FontSmoothingEnabled = true;
                        DesktopCompositionEnabled = true;
                        ShowWindowContentsWhileDraggingEnabled = true;
                        MenuAndWindowAnimationEnabled = true;
                        VisualStylesEnabled = true;
                        EnablePerformanceFlags = false;
                        break;
                }
                // The type is stored after the flags are written, so a handler of this
                // notification already reads the preset values.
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
                // Only a real change is stored and announced. Turning the check on forces
                // EnableAutoReconnect to false. Turning it off leaves EnableAutoReconnect as it
                // was, and a later EnableAutoReconnect = true does not touch this flag.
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
        public virtual int KeepAliveIntervalSeconds {get;set;}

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
        public virtual v12.Enum.RdpColorDepthEnum ColorDepth { get; set; }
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
        public virtual v12.Enum.ApplyWindowsKeyCombinationsEnum ApplyWindowsKeyCombinations { get; set; }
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
        public virtual v12.Enum.AuthenticationLevelEnum AuthenticationLevel { get; set; }


        [Shared.Common.XmlSetting]
        public virtual bool EnableCredSspSupport { get; set; }

        [Shared.Common.XmlSetting]
        public virtual bool EnablePluginSupport { get; set; }

        [Shared.Common.XmlSetting]
        public virtual string LoadBalanceInfo { get; set; }

        /// <summary>
        /// Takes the base class's message for the column first. For RemotePort, a value below 1
        /// replaces it with the port error text. For example, 0 or -5 gives that error, while 3389
        /// returns whatever the base reported; other columns pass through unchanged.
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
