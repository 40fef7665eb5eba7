/*
 * Holds the settings a clone-display profile dialog edits as virtual properties, each tagged
 * XmlSetting. The class also implements IProfilePasswordChangeable. Stretch mode, mouse cursor
 * mode and local cursor are typed with VNC enums, so they accept only the members those enums
 * declare. The other settings are bools or plain strings. The constructor passes the profile and
 * device id to the base constructor, then calls the inherited Load and then MarkClean.
 */
using VisuNetCC.ProfileDialogs.CloneDisplay.v10.Enum;
using VisuNetCC.ProfileDialogs.Common;
using VisuNetCC.Resources;
using VisuNetCC.Views.RMDevices.DataTypes;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v10
{
    public class EditCloneDisplayProfileViewModel10 : EditProfileBaseViewModel, IProfilePasswordChangeable
    {
        [XmlSetting]
        public virtual string RemoteServer { get; set; }

        [XmlSetting]
        public virtual bool ViewOnly { get; set; }

        [XmlSetting]
        public virtual bool EnableAutoReconnect { get; set; }

        [XmlSetting]
        public virtual bool UseRMShell3CompatabilityMode { get; set; }

        [XmlSetting]
        public virtual bool DisplayConnectionBar { get; set; }

        [XmlSetting]
        public virtual bool ConnectionBarPinned { get; set; }

        /// <summary>
        /// Being enum-typed, this setting can hold only SSM_NONE, SSM_FREE or SSM_ASPECT. The
        /// TypeConverter attribute on that enum supplies the localized names.
        /// </summary>
        [XmlSetting]
        public virtual VncScreenStretchModeEnum StretchMode { get; set; }

        [XmlSetting]
        public virtual VncCursorModeEnum MouseCursorMode { get; set; }

        [XmlSetting]
        public virtual VncCursorTrackingModeEnum LocalCursor { get; set; }

        /// <summary>
        /// This is the one setting in this class marked Optional, with an empty-string argument.
        /// </summary>
        [XmlSetting(XmlSettingsOptions.Optional, "")]
        public virtual string DisplayScreenDeviceName { get; set; }

        #region old VNC v1.3 Settings

        /// <summary>
        /// Every property in this region except LifenessCheckEnabled is typed string. Values such
        /// as EnableMultiMonitor, RemotePort and ColorDepth are therefore held as text, and this
        /// class does no parsing or range check on them.
        /// </summary>
        [XmlSetting] public virtual string EnableMultiMonitor { get; set; }
        [XmlSetting] public virtual string RemotePort { get; set; }
        [XmlSetting] public virtual string UserPassword { get; set; }
        [XmlSetting] public virtual string PasswordRequired { get; set; }
        [XmlSetting] public virtual string CacheEncoding { get; set; }
        [XmlSetting] public virtual string ColorDepth { get; set; }
        [XmlSetting] public virtual string CopyRect { get; set; }
        [XmlSetting] public virtual string CustomCompression { get; set; }
        [XmlSetting] public virtual string CustomCompressionLevel { get; set; }
        [XmlSetting] public virtual string DisableClipboard { get; set; }
        [XmlSetting] public virtual string EnableHotKeyCtrlAltDel { get; set; }
        [XmlSetting] public virtual string Encoding { get; set; }
        [XmlSetting] public virtual string EncryptionPlugin { get; set; }
        [XmlSetting] public virtual string HotKeyCtrlAltDel { get; set; }
        [XmlSetting] public virtual string JPEGCompression { get; set; }
        [XmlSetting] public virtual string JPEGCompressionLevel { get; set; }
        [XmlSetting] public virtual string MsDomain { get; set; }
        [XmlSetting] public virtual string MsPassword { get; set; }
        [XmlSetting] public virtual string MsUser { get; set; }
        [XmlSetting] public virtual string ProxyIP { get; set; }
        [XmlSetting] public virtual string ProxyPassword { get; set; }
        [XmlSetting] public virtual string ProxyPort { get; set; }
        [XmlSetting] public virtual string ProxyType { get; set; }
        [XmlSetting] public virtual string ProxyUser { get; set; }
        [XmlSetting] public virtual string RequestSharedSession { get; set; }
        [XmlSetting] public virtual string RemoteInputEnabled { get; set; }
        [XmlSetting] public virtual string ScreenStretchRenderingQuality { get; set; }
        [XmlSetting] public virtual string WindowsNTLM { get; set; }
        [XmlSetting] public virtual bool LifenessCheckEnabled { get; set; }
        [XmlSetting] public virtual string ShowMessageBoxes { get; set; }

        #endregion

        /// <summary>
        /// Load and MarkClean are inherited and run once each, in this order, after the base
        /// constructor has received the profile and device id.
        /// </summary>
        public EditCloneDisplayProfileViewModel10(ProfileItem profile, int deviceId) : base(profile, deviceId)
        {
            Load();

            MarkClean();
        }
    }
}
