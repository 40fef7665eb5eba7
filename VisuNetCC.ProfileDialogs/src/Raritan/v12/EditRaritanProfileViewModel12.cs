/*
 * Holds the settings of a Raritan connection profile as bindable properties, most marked
 * XmlSetting, fills them through the base class's Load and then calls MarkClean. The password is
 * edited through UserPasswordInUi, which shows a placeholder instead of the stored value and
 * passes real input on to the encrypted UserPassword. No validation indexer is overridden here, so
 * the port and other fields get only the base class's checks.
 */
using DevExpress.Mvvm;
using VisuNetCC.ProfileDialogs.Common;
using VisuNetCC.ProfileDialogs.Properties;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.Raritan.v12
{
    public class EditRaritanProfileViewModel12 : EditProfileBaseViewModel, IProfilePasswordChangeable
    {
        public EditRaritanProfileViewModel12(ProfileItem profile, int deviceId) : base(profile, deviceId)
        {
            Load();
            // Runs after Load, so whatever state MarkClean resets already reflects the loaded
            // values; calling it first would let the loading assignments come after it.
            MarkClean();
        }

        /// <summary>
        /// Cached password text for the view; null until UserPasswordInUi is first read or set.
        /// </summary>
        private string userPasswordInUi;

        [XmlSetting]
        public virtual string RemoteServer { get; set; }

        [XmlSetting]
        public virtual string UserName { get; set; }

        [XmlSetting(XmlSettingsOptions.Encrypted)]
        public virtual string UserPassword { get; set; }

        /// <summary>
        /// The first read caches an empty string when no password is stored, otherwise
        /// PasswordPlaceholder.
        /// </summary>
        public virtual string UserPasswordInUi
        {
            get { return userPasswordInUi ?? (userPasswordInUi = string.IsNullOrEmpty(UserPassword) ? string.Empty : PasswordPlaceholder); }
            set
            {
                // Null and the placeholder are ignored, so the stored password survives an
                // unchanged field; any other text, even "", replaces it.
                if (value != null && value != PasswordPlaceholder)
                {
                    UserPassword = value;
                    SetProperty(ref userPasswordInUi, value, nameof(UserPasswordInUi));
                }
            }
        }
        
        [XmlSetting]
        public virtual bool UsePortNumber { get; set; }

        [XmlSetting]
        public virtual string PortName { get; set; }

        [XmlSetting]
        public virtual int PortNumber { get; set; }

        [XmlSetting]
        public virtual bool LifenessCheckEnabled { get; set; }
        
        [XmlSetting]
        public virtual bool BlockClose { get; set; }

        [XmlSetting]
        public virtual bool EnableMultiMonitor { get; set; }        
        
        [XmlSetting(XmlSettingsOptions.Optional, "")]
        public virtual string DisplayScreenDeviceName { get; set; }     

        [XmlSetting]
        public virtual bool Fullscreen { get; set; }

        [XmlSetting]
        public virtual bool DisplayConnectionBar { get; set; }
    }
}
