/*
 * Holds one clone-display profile's settings as virtual auto-properties tagged XmlSetting, using
 * the v13.Enum types. The constructor forwards the profile and device id to the base, then calls
 * Load and MarkClean in that order. UserPasswordInUi sits between the UI and the stored
 * UserPassword: it shows PasswordPlaceholder instead of a stored password and writes back only
 * text that differs from that placeholder.
 */
using VisuNetCC.ProfileDialogs.CloneDisplay.v13.Enum;
using VisuNetCC.ProfileDialogs.Common;
using VisuNetCC.Views.RMDevices;
using VisuNetCC.Views.RMDevices.DataTypes;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v13
{
    public class EditCloneDisplayProfileViewModel13 : EditProfileBaseViewModel, IProfilePasswordChangeable
    {
        /// <summary>
        /// Lazily filled cache behind UserPasswordInUi; null means not yet computed, so the first
        /// read chooses between empty and the placeholder.
        /// </summary>
        private string userPasswordInUi;

        public EditCloneDisplayProfileViewModel13(ProfileItem profile, int deviceId)
            : base(profile, deviceId)
        {
            Load();

            // MarkClean runs after Load, so every value Load sets is in place before the clean
            // mark.
            MarkClean();
        }

        [XmlSetting]
        public virtual string RemoteServer { get; set; }

        // User password

        [XmlSetting]
        public virtual bool UseDefaultPassword { get; set; }

        [XmlSetting]
        public virtual string UserPassword { get; set; }

        /// <summary>
        /// Has no XmlSetting attribute, so it is not one of the tagged settings; it only relays to
        /// UserPassword.
        /// </summary>
        public virtual string UserPasswordInUi
        {
            get
            {
                // Computed once only: if UserPassword later changes by another path, the cached
                // value is not refreshed. For example, a stored "abc" gives PasswordPlaceholder on
                // first read, while null or empty gives the empty string.
                if (userPasswordInUi == null)
                    userPasswordInUi = string.IsNullOrEmpty(this.UserPassword) ? string.Empty : PasswordPlaceholder;
                return userPasswordInUi;
            }
            set
            {
                // Null and the placeholder itself are ignored and SetProperty isn't called, so
                // writing back the untouched placeholder leaves the stored password alone. Typing
                // "xyz" sets UserPassword to "xyz", and the next read returns "xyz".
                if (value != null && value != PasswordPlaceholder)
                {
                    this.UserPassword = value;
                    SetProperty(ref userPasswordInUi, value, nameof(UserPasswordInUi));
                }
            }
        }

        // ReSharper disable InconsistentNaming

        [XmlSetting]
        public virtual bool ViewOnly { get; set; }

        [XmlSetting]
        public virtual bool EnableAutoReconnect { get; set; }

        [XmlSetting]
        public virtual bool UseRMShell3CompatabilityMode { get; set; }
        [XmlSetting]
        public virtual bool DisplayConnectionBar { get; set; }

        [XmlSetting]
        public virtual bool BlockClose { get; set; }

        [XmlSetting]
        public virtual VncScreenStretchModeEnum StretchMode { get; set; }

        [XmlSetting]
        public virtual VncCursorModeEnum MouseCursorMode { get; set; }
        [XmlSetting]
        public virtual VncCursorTrackingModeEnum LocalCursor { get; set; }

        /// <summary>
        /// Tagged Optional with an extra string argument, unlike the other settings in this class.
        /// </summary>
        [XmlSetting(XmlSettingsOptions.Optional, "")]
        public virtual string DisplayScreenDeviceName { get; set; }

        [XmlSetting]
        public virtual bool EnableMultiMonitor { get; set; }

        /// <summary>
        /// Not range-checked; any int is stored.
        /// </summary>
        [XmlSetting]
        public virtual int RemotePort { get; set; }

        [XmlSetting]
        public virtual bool PasswordRequired { get; set; }

        [XmlSetting]
        public virtual bool CacheEncoding { get; set; }

        [XmlSetting]
        public virtual VncColorDepthEnum ColorDepth { get; set; }

        [XmlSetting]
        public virtual bool CopyRect { get; set; }

        [XmlSetting]
        public virtual bool CustomCompression { get; set; }

        [XmlSetting]
        public virtual int CustomCompressionLevel { get; set; }

        [XmlSetting]
        public virtual bool DisableClipboard { get; set; }

        [XmlSetting]
        public virtual bool EnableHotKeyCtrlAltDel { get; set; }

        [XmlSetting]
        public virtual VncEncodingEnum Encoding { get; set; }

        [XmlSetting]
        public virtual VncEncryptionPluginTypeEnum EncryptionPlugin { get; set; }

        [XmlSetting]
        public virtual long HotKeyCtrlAltDel { get; set; }

        [XmlSetting]
        public virtual bool JPEGCompression { get; set; }

        [XmlSetting]
        public virtual int JPEGCompressionLevel { get; set; }

        [XmlSetting]
        public virtual string MsDomain { get; set; }

        [XmlSetting]
        public virtual string MsPassword { get; set; }

        [XmlSetting]
        public virtual string MsUser { get; set; }

        [XmlSetting]
        public virtual string ProxyIP { get; set; }

        [XmlSetting]
        public virtual string ProxyPassword { get; set; }

        [XmlSetting]
        public virtual string ProxyPort { get; set; }

        [XmlSetting]
        public virtual VncConnectionProxyTypeEnum ProxyType { get; set; }

        [XmlSetting]
        public virtual string ProxyUser { get; set; }

        [XmlSetting]
        public virtual bool RequestSharedSession { get; set; }

        [XmlSetting]
        public virtual bool RemoteInputEnabled { get; set; }

        [XmlSetting]
        public virtual VncScreenStretchRenderingQualityEnum ScreenStretchRenderingQuality { get; set; }

        [XmlSetting]
        public virtual bool WindowsNTLM { get; set; }

        [XmlSetting]
        public virtual bool LifenessCheckEnabled { get; set; }

        [XmlSetting]
        public virtual bool ShowMessageBoxes { get; set; }

        [XmlSetting]
        public virtual bool CaptureAltAndWinKey { get; set; }
    }
}
