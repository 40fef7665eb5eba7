/*
 * Holds the editable settings of a DRDC profile for a dialog: the constructor passes the profile
 * item and device id to the base view model, attaches a PropertyChanged handler and then calls the
 * base Load. Most members are virtual auto-properties tagged with XmlSetting and have no logic of
 * their own. Two properties carry rules: UserPasswordInUi keeps the stored password out of the UI
 * behind a placeholder, and enabling LifenessCheckEnabled switches auto reconnect off. A change of
 * NetworkConnectionType applies a fixed preset to the six visual-experience flags and
 * EnablePerformanceFlags.
 */
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC.ProfileDialogs.Common;
using VisuNetCC.ProfileDialogs.DRDC.v20.Enum;

namespace VisuNetCC.ProfileDialogs.DRDC.v20
{
    public class EditDrdcProfileViewModel20 : EditProfileBaseViewModel, IProfilePasswordChangeable
    {
        #region Server Information

        [XmlSetting]
        public virtual string RemoteServer
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual int RemotePort
        {
            get; 
            set;
        }

        #endregion

        #region Logon Information

        [XmlSetting]
        public virtual string UserName
        {
            get; 
            set;
        }

        /// <summary>
        /// Stored with the Encrypted option; UserPasswordInUi writes into it whenever the user
        /// enters a real new value.
        /// </summary>
        [XmlSetting(XmlSettingsOptions.Encrypted)]
        public virtual string UserPassword
        {
            get; 
            set;
        }

        /// <summary>
        /// Has no XmlSetting attribute; its value comes from the network-type presets below, where
        /// only AutoDetect sets it to false.
        /// </summary>
        public virtual bool EnablePerformanceFlags
        {
            get;
            set;
        }

        /// <summary>
        /// Cache for the password text shown in the UI; null means it has not yet been derived from
        /// UserPassword, and after that only the setter below replaces it.
        /// </summary>
        private string userPasswordInUi;

        public virtual string UserPasswordInUi
        {
            get
            {
                // Derived once on first read: with a stored password of, say, "secret" the UI gets
                // PasswordPlaceholder instead of the real text, and later changes to UserPassword
                // made outside the setter do not refresh this cache.
                if (userPasswordInUi == null)
                {
                    userPasswordInUi = string.IsNullOrEmpty(UserPassword) 
                        ? string.Empty
                        : PasswordPlaceholder;
                }
                return userPasswordInUi;
            }
            set
            {
                // Null and the placeholder itself are ignored, so when the dialog writes back the
                // unchanged placeholder the stored password survives; any other text becomes the
                // new password.
                if (value != null && value != PasswordPlaceholder)
                {
                    UserPassword = value;
                    // The cache and its change notification are updated only after UserPassword,
                    // so listeners reacting to the notification already find the new password
                    // stored.
                    SetProperty(ref userPasswordInUi, value, () => UserPasswordInUi);
                }
            }
        }

        #endregion

        #region Network

        [XmlSetting]
        public virtual DrdcNetworkConnectionTypeEnum NetworkConnectionType
        {
            get;
            set;
        }

        #endregion

        #region Performance

        #region Visual Experiences

        [XmlSetting]
        public virtual bool DesktopBackgroundEnabled
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual bool FontSmoothingEnabled
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual bool DesktopCompositionEnabled
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual bool ShowWindowContentsWhileDraggingEnabled
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual bool MenuAndWindowAnimationEnabled
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual bool VisualStylesEnabled
        {
            get; 
            set;
        }

        /// <summary>
        /// Although grouped with the visual flags, this one is never touched by the network-type
        /// presets.
        /// </summary>
        [XmlSetting]
        public virtual bool EnableCompression
        {
            get;
            set;
        }

        #endregion

        #endregion

        #region Lifeness Check

        /// <summary>
        /// Explicit backing field so the setter can compare against the old value and react, unlike
        /// the auto-properties around it.
        /// </summary>
        private bool _lifenessCheckEnabled;

        [XmlSetting]
        public virtual bool LifenessCheckEnabled
        {
            get { return _lifenessCheckEnabled; }
            set
            {
                // Assigning the current value again raises no notification and leaves
                // EnableAutoReconnect untouched.
                if (value != _lifenessCheckEnabled)
                {
                    _lifenessCheckEnabled = value;
                    RaisePropertyChanged(() => LifenessCheckEnabled);
                    // The exclusion runs one way only: turning the check on clears
                    // EnableAutoReconnect, while turning it off, or enabling auto reconnect later,
                    // changes nothing here.
                    if (value)
                    {
                        EnableAutoReconnect = false;
                    }
                }
            }
        }

        #endregion

        #region Auto Reconnect

        [XmlSetting]
        public virtual bool EnableAutoReconnect
        {
            get; 
            set;
        }
        [XmlSetting]
        public virtual int MaxReconnectAttempts
        {
            get; 
            set;
        }

        #endregion
       
        #region Session Authority

        [XmlSetting]
        public virtual bool ConnectToAdministerServer
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual bool BlockClose
        {
            get; 
            set;
        }

        #endregion
        #region Monitor

        [XmlSetting(XmlSettingsOptions.Optional, "")]
        public virtual string DisplayScreenDeviceName
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual DrdcColorDepthEnum ColorDepth
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual bool EnableSmartSizing
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual bool DisplayConnectionBar
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual bool EnableMultiMonitor
        {
            get; 
            set;
        }

        #endregion
        #region Keyboard

        [XmlSetting]
        public virtual DrdcApplyWindowsKeyCombinationsEnum 
            ApplyWindowsKeyCombinations
        {
            get; 
            set;
        }

        #endregion
        #region Audio and Visual

        [XmlSetting]
        public virtual DrdcAudioModeEnum AudioMode
        {
            get; 
            set;
        }

        #endregion
        #region Resources

        [XmlSetting]
        public virtual bool RedirectPrinters
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual bool RedirectClipboard
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual bool RedirectSmartCards
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual bool RedirectPorts
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual bool RedirectPnpDevices
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual bool RedirectDrives
        {
            get; 
            set;
        }
        #endregion
        #region Authentication

        [XmlSetting]
        public virtual DrdcAuthenticationLevelEnum AuthenticationLevel
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual bool EnableCredSspSupport
        {
            get; 
            set;
        }

        #endregion
        #region Advanced

        [XmlSetting(XmlSettingsOptions.Optional)]
        public virtual bool Fullscreen
        {
            get; 
            set;
        }

        #endregion
        #region Server Port

        [XmlSetting]
        public virtual int DesktopWidth
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual int DesktopHeight
        {
            get; 
            set;
        }

        #endregion

        public EditDrdcProfileViewModel20(
            ProfileItem profile,
            int deviceId) 
            : base(profile, deviceId)
        {
            // The handler is attached before Load, so any NetworkConnectionType change
            // notification raised while loading also applies the preset and overwrites the visual
            // flags.
            this.ConfigurePropertyChanged();
            this.Load();
        }

        /// <summary>
        /// The subscription lives as long as the view model; the property name is matched as a
        /// literal string, so renaming NetworkConnectionType means changing this string too.
        /// </summary>
        private void ConfigurePropertyChanged()
        {
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "NetworkConnectionType")
                {
                    UpdateNetworkConnectionTypeInformation();
                }
            };
        }

        /// <summary>
        /// Overwrites whatever the profile or user had set for the six visual flags and
        /// EnablePerformanceFlags; an enum value without a case leaves all of them unchanged.
        /// </summary>
        private void UpdateNetworkConnectionTypeInformation()
        {
            switch (NetworkConnectionType)
            {
                // All six visual flags on; the only preset that clears EnablePerformanceFlags.
                case DrdcNetworkConnectionTypeEnum.AutoDetect:
                    {
                        DesktopBackgroundEnabled = true;
                        FontSmoothingEnabled = true;
                        DesktopCompositionEnabled = true;
                        ShowWindowContentsWhileDraggingEnabled = true;
                        MenuAndWindowAnimationEnabled = true;
                        VisualStylesEnabled = true;
                        EnablePerformanceFlags = false;
                        break;
                    }
                // The most restrictive preset: every visual flag off.
                case DrdcNetworkConnectionTypeEnum.Modem:
                    {
                        DesktopBackgroundEnabled = false;
                        FontSmoothingEnabled = false;
                        DesktopCompositionEnabled = false;
                        ShowWindowContentsWhileDraggingEnabled = false;
                        MenuAndWindowAnimationEnabled = false;
                        VisualStylesEnabled = false;
                        EnablePerformanceFlags = true;
                        break;
                    }
                // Same as Modem except that VisualStylesEnabled stays on.
                case DrdcNetworkConnectionTypeEnum.LowSpeedBroadband:
                    {
                        DesktopBackgroundEnabled = false;
                        FontSmoothingEnabled = false;
                        DesktopCompositionEnabled = false;
                        ShowWindowContentsWhileDraggingEnabled = false;
                        MenuAndWindowAnimationEnabled = false;
                        VisualStylesEnabled = true;
                        EnablePerformanceFlags = true;
                        break;
                    }
                // Satellite shares this preset: composition and visual styles on, the other four
                // visual flags off.
                case DrdcNetworkConnectionTypeEnum.Satellite:
                case DrdcNetworkConnectionTypeEnum.HighSpeedBroadband:
                    {
                        DesktopBackgroundEnabled = false;
                        FontSmoothingEnabled = false;
                        DesktopCompositionEnabled = true;
                        ShowWindowContentsWhileDraggingEnabled = false;
                        MenuAndWindowAnimationEnabled = false;
                        VisualStylesEnabled = true;
                        EnablePerformanceFlags = true;
                        break;
                    }
                // Every visual flag on, as with AutoDetect, but EnablePerformanceFlags stays true.
                case DrdcNetworkConnectionTypeEnum.WAN:
                case DrdcNetworkConnectionTypeEnum.LAN:
                    {
                        DesktopBackgroundEnabled = true;
                        FontSmoothingEnabled = true;
                        DesktopCompositionEnabled = true;
                        ShowWindowContentsWhileDraggingEnabled = true;
                        MenuAndWindowAnimationEnabled = true;
                        VisualStylesEnabled = true;
                        EnablePerformanceFlags = true;
                        break;
                    }
            }
        }
    }
}
