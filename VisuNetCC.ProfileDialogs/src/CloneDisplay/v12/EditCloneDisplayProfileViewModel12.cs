/*
 * Holds the settings of one clone-display profile as virtual auto-properties, each tagged
 * XmlSetting and typed as string, bool, int, long or one of the v12.Enum types. The constructor
 * forwards the profile and device id to EditProfileBaseViewModel, then calls Load and MarkClean in
 * that order. No setter checks its value or links it to another property, so anything the type
 * allows is stored as given.
 */
using VisuNetCC.ProfileDialogs.CloneDisplay.v12.Enum;
using VisuNetCC.ProfileDialogs.Common;
using VisuNetCC.Views.RMDevices;
using VisuNetCC.Views.RMDevices.DataTypes;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v12
{
    /// <summary>
    /// Declares only a constructor and properties; apart from storing values, all behaviour comes
    /// from the base view model.
    /// </summary>
    public class EditCloneDisplayProfileViewModel12 : EditProfileBaseViewModel, IProfilePasswordChangeable
    {
        /// <summary>
        /// Neither argument is kept here; both are only handed to the base constructor.
        /// </summary>
        public EditCloneDisplayProfileViewModel12(ProfileItem profile, int deviceId)
            : base(profile, deviceId)
        {
            // The base constructor has already finished at this point, so the base holds the
            // profile and device id before Load runs.
            Load();

            // MarkClean must stay last: any property assignment added after it happens after the
            // clean mark.
            MarkClean();
        }

        [XmlSetting]
        public virtual string RemoteServer { get; set; }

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
        /// Unlike most settings here, this one is tagged XmlSettingsOptions.Optional with an extra
        /// string argument; UseDefaultPassword further down is Optional without that argument.
        /// </summary>
        [XmlSetting(XmlSettingsOptions.Optional, "")]
        public virtual string DisplayScreenDeviceName { get; set; }

        [XmlSetting]
        public virtual bool EnableMultiMonitor { get; set; }

        /// <summary>
        /// RemotePort is a plain int with no range check, so values outside 0 to 65535 are kept as
        /// set.
        /// </summary>
        [XmlSetting]
        public virtual int RemotePort { get; set; }

        [XmlSetting]
        public virtual string UserPassword { get; set; }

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

        /// <summary>
        /// Neither this level nor JPEGCompressionLevel is bounded here; any int is stored.
        /// </summary>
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

        /// <summary>
        /// ProxyPort is a string, unlike RemotePort, so any text is accepted and nothing is parsed
        /// here.
        /// </summary>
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

        [XmlSetting(XmlSettingsOptions.Optional)]
        public virtual bool UseDefaultPassword { get; set; }

        // ReSharper restore InconsistentNaming
    }
}
