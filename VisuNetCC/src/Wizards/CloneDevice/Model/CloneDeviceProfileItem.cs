/*
 * Wraps a connection profile of a device being cloned so its host, port, user name and password
 * can be edited and written back into the profile's settings XML. Create picks a subclass from the
 * exact runtime type of the ProfileItem. Each subclass reads its fields from named XML elements
 * during construction and writes the same elements back in ApplySettings. Passwords stay
 * encrypted: PasswordPlain shows a placeholder, and only a value other than that placeholder is
 * encrypted into PasswordEncrypted, which ApplySettings stores. The HasUserName, HasPassword and
 * HasPort flags say which fields a profile type uses.
 */
using DevExpress.Mvvm;
using System.Xml.Linq;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetServiceContracts;

namespace VisuNetCC.Wizards.CloneDevice.Model
{
    public class CloneDeviceProfileItem : BindableBase
    {
        /// <summary>
        /// Taken from the IoC container in the constructor and used only by the PasswordPlain
        /// setter.
        /// </summary>
        private readonly IPasswordEncryptionService passwordEncryptionService;
        /// <summary>
        /// Subclasses load this straight from the settings XML, so it becomes null when the element
        /// is missing, even though it defaults to an empty string.
        /// </summary>
        public string PasswordEncrypted { get; set; } = string.Empty;

        /// <summary>
        /// Shown in place of the real password. PasswordPlain starts with this exact text, so an
        /// untouched field never triggers encryption.
        /// </summary>
        private const string PLACE_HOLDER = "(XXXXXXXX)";
        private string passwordPlain = "(XXXXXXXX)";

        /// <summary>
        /// The service is taken first, then common and type-specific settings are loaded. Both
        /// loaders are virtual calls made from this constructor, so subclass overrides run before
        /// any subclass constructor body.
        /// </summary>
        public CloneDeviceProfileItem(ProfileItem profileItem, DeviceModel device)
        {
            passwordEncryptionService = IoC.Instance.Get<IPasswordEncryptionService>();
            SetCommonSettings(profileItem, device);
            SetProfileSpecificSettings(profileItem, device);
        }

        /// <summary>
        /// Turns the service contract into a ProfileItem first, then dispatches on the type of the
        /// result.
        /// </summary>
        public static CloneDeviceProfileItem Create(ProfileInformation profileInformation, DeviceModel device)
        {
            var profileItem = ProfileItem.Create(profileInformation);
            return Create(profileItem, device);
        }

        public static CloneDeviceProfileItem Create(ProfileItem profileItem, DeviceModel device)
        {
            // Matching uses exact types, so a subclass of one of these profile types falls through
            // to the base item. That item sets no host, and its ApplySettings does nothing.
            if (profileItem.GetType() == typeof(ProfileItemChrome))
            {
                return new CloneDeviceProfileItemChrome(profileItem, device);
            }
            else if (profileItem.GetType() == typeof(ProfileItemCloneDisplay))
            {
                return new CloneDeviceProfileItemCloneDisplay(profileItem, device);
            }
            else if (profileItem.GetType() == typeof(ProfileItemDrdc))
            {
                return new CloneDeviceProfileItemDrdc(profileItem, device);
            }
            else if (profileItem.GetType() == typeof(ProfileItemIE))
            {
                return new CloneDeviceProfileItemIE(profileItem, device);
            }
            else if (profileItem.GetType() == typeof(ProfileItemRaritanKvm))
            {
                return new CloneDeviceProfileItemRaritanKvm(profileItem, device);
            }
            else if (profileItem.GetType() == typeof(ProfileItemRdp))
            {
                return new CloneDeviceProfileItemRdp(profileItem, device);
            }
            else if (profileItem.GetType() == typeof(ProfileItemVnc))
            {
                return new CloneDeviceProfileItemVnc(profileItem, device);
            }
            else return new CloneDeviceProfileItem(profileItem, device);
        }

        /// <summary>
        /// Requires device.OfflineData.OfflineData to be non-null to read the serial number.
        /// </summary>
        protected virtual void SetCommonSettings(ProfileItem profileItem, DeviceModel device)
        {
            ReferencedProfileItem = profileItem;
            DeviceName = device.Name;
            Serial = device.OfflineData.OfflineData.SerialNumber;
        }

        /// <summary>
        /// Used for profile types with no subclass of their own: both credentials are flagged and
        /// there is no port.
        /// </summary>
        protected virtual void SetProfileSpecificSettings(ProfileItem profileItem, DeviceModel device)
        {
            HasUserName = true;
            HasPassword = true;
        }

        /// <summary>
        /// Writes the edited fields back into ReferencedProfileItem's SettingsXml; the base version
        /// changes nothing.
        /// </summary>
        public virtual void ApplySettings()
        {

        }

        public ProfileItem ReferencedProfileItem { get; set; }
        public string DeviceName { get; set; }
        public string Serial { get; set; }

        public bool HasUserName { get; private set; }
        public bool HasPassword { get; private set; }
        public bool HasPort { get; private set; }

        public string Host { get; set; }
        public string Port { get; set; }
        public string Username { get; set; }

        /// <summary>
        /// Setting any value other than the placeholder, an empty string included, replaces
        /// PasswordEncrypted with its encryption before the change notification is raised. Setting
        /// the placeholder keeps the loaded ciphertext, so ApplySettings writes back the original
        /// password.
        /// </summary>
        public string PasswordPlain
        {
            get => passwordPlain;
            set
            {
                if (value != PLACE_HOLDER)
                {
                    PasswordEncrypted = passwordEncryptionService.Encrypt(value);
                }
                SetProperty(ref passwordPlain, value);
            }
        }

        /// <summary>
        /// Nested inside the base class so it can use the flags' private setters. Chrome profiles
        /// expose only the Url element, as Host.
        /// </summary>
        public class CloneDeviceProfileItemChrome : CloneDeviceProfileItem
        {
            public CloneDeviceProfileItemChrome(ProfileItem profileItem, DeviceModel device) : base(profileItem, device)
            { }

            protected override void SetProfileSpecificSettings(ProfileItem profileItem, DeviceModel device)
            {
                HasUserName = false;
                HasPassword = false;
                HasPort = false;

                // Loading tolerates a missing element through ?. and leaves Host null.
                var settings = XElement.Parse(profileItem.ReferencedProfile.SettingsXml);
                Host = settings.Element("Url")?.Value;
            }

            /// <summary>
            /// Unlike loading, this needs the Url element to exist, and Host must not be null,
            /// because XElement.Value throws on null.
            /// </summary>
            public override void ApplySettings()
            {
                var settings = XElement.Parse(ReferencedProfileItem.ReferencedProfile.SettingsXml);
                settings.Element("Url").Value = Host;
                // Writes the XML back without indentation into the referenced profile object
                // itself, so anything holding that ProfileItem sees the change.
                ReferencedProfileItem.ReferencedProfile.SettingsXml = settings.ToString(SaveOptions.DisableFormatting);
            }
        }

        /// <summary>
        /// Clone-display profiles have a password and a RemoteServer host but no user name or port.
        /// </summary>
        public class CloneDeviceProfileItemCloneDisplay : CloneDeviceProfileItem
        {
            public CloneDeviceProfileItemCloneDisplay(ProfileItem profileItem, DeviceModel device) : base(profileItem, device)
            { }

            protected override void SetProfileSpecificSettings(ProfileItem profileItem, DeviceModel device)
            {
                HasUserName = false;
                HasPassword = true;
                HasPort = false;

                var settings = XElement.Parse(profileItem.ReferencedProfile.SettingsXml);
                PasswordEncrypted = settings.Element("UserPassword")?.Value;
                Host = settings.Element("RemoteServer")?.Value;
            }

            /// <summary>
            /// Both RemoteServer and UserPassword must already exist in the XML. PasswordEncrypted
            /// is written back unchanged unless PasswordPlain was set to a new value.
            /// </summary>
            public override void ApplySettings()
            {
                var settings = XElement.Parse(ReferencedProfileItem.ReferencedProfile.SettingsXml);
                settings.Element("RemoteServer").Value = Host;
                settings.Element("UserPassword").Value = PasswordEncrypted;
                ReferencedProfileItem.ReferencedProfile.SettingsXml = settings.ToString(SaveOptions.DisableFormatting);
            }
        }

        /// <summary>
        /// Maps RemoteServer, UserName and UserPassword to Host, Username and PasswordEncrypted.
        /// </summary>
        public class CloneDeviceProfileItemDrdc : CloneDeviceProfileItem
        {
            public CloneDeviceProfileItemDrdc(ProfileItem profileItem, DeviceModel device) : base(profileItem, device)
            { }

            protected override void SetProfileSpecificSettings(ProfileItem profileItem, DeviceModel device)
            {
                HasUserName = true;
                HasPassword = true;
                HasPort = false;

                var settings = XElement.Parse(profileItem.ReferencedProfile.SettingsXml);
                Host = settings.Element("RemoteServer")?.Value;
                Username = settings.Element("UserName")?.Value;
                PasswordEncrypted = settings.Element("UserPassword")?.Value;
            }

            /// <summary>
            /// Writes the three fields back to the elements they were read from; each element must
            /// already be present.
            /// </summary>
            public override void ApplySettings()
            {
                var settings = XElement.Parse(ReferencedProfileItem.ReferencedProfile.SettingsXml);
                settings.Element("RemoteServer").Value = Host;
                settings.Element("UserName").Value = Username;
                settings.Element("UserPassword").Value = PasswordEncrypted;
                ReferencedProfileItem.ReferencedProfile.SettingsXml = settings.ToString(SaveOptions.DisableFormatting);
            }
        }

        /// <summary>
        /// Uses the same Url-only mapping as the Chrome type.
        /// </summary>
        public class CloneDeviceProfileItemIE : CloneDeviceProfileItem
        {
            public CloneDeviceProfileItemIE(ProfileItem profileItem, DeviceModel device) : base(profileItem, device)
            { }

            protected override void SetProfileSpecificSettings(ProfileItem profileItem, DeviceModel device)
            {
                HasUserName = false;
                HasPassword = false;
                HasPort = false;

                var settings = XElement.Parse(profileItem.ReferencedProfile.SettingsXml);
                Host = settings.Element("Url")?.Value;
            }

            public override void ApplySettings()
            {
                var settings = XElement.Parse(ReferencedProfileItem.ReferencedProfile.SettingsXml);
                settings.Element("Url").Value = Host;
                ReferencedProfileItem.ReferencedProfile.SettingsXml = settings.ToString(SaveOptions.DisableFormatting);
            }
        }

        /// <summary>
        /// Uses the same element mapping as the Drdc type.
        /// </summary>
        public class CloneDeviceProfileItemRaritanKvm : CloneDeviceProfileItem
        {
            public CloneDeviceProfileItemRaritanKvm(ProfileItem profileItem, DeviceModel device) : base(profileItem, device)
            { }

            protected override void SetProfileSpecificSettings(ProfileItem profileItem, DeviceModel device)
            {
                HasUserName = true;
                HasPassword = true;
                HasPort = false;

                var settings = XElement.Parse(profileItem.ReferencedProfile.SettingsXml);
                Host = settings.Element("RemoteServer")?.Value;
                Username = settings.Element("UserName")?.Value;
                PasswordEncrypted = settings.Element("UserPassword")?.Value;
            }

            public override void ApplySettings()
            {
                var settings = XElement.Parse(ReferencedProfileItem.ReferencedProfile.SettingsXml);
                settings.Element("RemoteServer").Value = Host;
                settings.Element("UserName").Value = Username;
                settings.Element("UserPassword").Value = PasswordEncrypted;
                ReferencedProfileItem.ReferencedProfile.SettingsXml = settings.ToString(SaveOptions.DisableFormatting);
            }
        }

        /// <summary>
        /// Reads and writes RemoteServer, UserName and UserPassword, like the Drdc type.
        /// </summary>
        public class CloneDeviceProfileItemRdp : CloneDeviceProfileItem
        {
            public CloneDeviceProfileItemRdp(ProfileItem profileItem, DeviceModel device) : base(profileItem, device)
            { }

            protected override void SetProfileSpecificSettings(ProfileItem profileItem, DeviceModel device)
            {
                HasUserName = true;
                HasPassword = true;
                HasPort = false;

                var settings = XElement.Parse(profileItem.ReferencedProfile.SettingsXml);
                Host = settings.Element("RemoteServer")?.Value;
                Username = settings.Element("UserName")?.Value;
                PasswordEncrypted = settings.Element("UserPassword")?.Value;
            }

            public override void ApplySettings()
            {
                var settings = XElement.Parse(ReferencedProfileItem.ReferencedProfile.SettingsXml);
                settings.Element("RemoteServer").Value = Host;
                settings.Element("UserName").Value = Username;
                settings.Element("UserPassword").Value = PasswordEncrypted;
                ReferencedProfileItem.ReferencedProfile.SettingsXml = settings.ToString(SaveOptions.DisableFormatting);
            }
        }

        /// <summary>
        /// The only type with a port, read from RemotePort. Which credential elements apply depends
        /// on the WindowsNTLM flag.
        /// </summary>
        public class CloneDeviceProfileItemVnc : CloneDeviceProfileItem
        {
            public CloneDeviceProfileItemVnc(ProfileItem profileItem, DeviceModel device) : base(profileItem, device)
            { }

            protected override void SetProfileSpecificSettings(ProfileItem profileItem, DeviceModel device)
            {
                HasPassword = true;
                HasPort = true;

                var settings = XElement.Parse(profileItem.ReferencedProfile.SettingsXml);
                Host = settings.Element("RemoteServer")?.Value;
                Port = settings.Element("RemotePort")?.Value;
                // The explicit bool conversion of an XElement accepts true, false, 1 or 0 in any
                // case and throws otherwise. For example, <WindowsNTLM>true</WindowsNTLM> selects
                // MsUser and MsPassword and shows a user name. A missing or false flag uses
                // UserPassword, hides the user name and leaves Username null.
                if (settings.Element("WindowsNTLM") != null && (bool)settings.Element("WindowsNTLM"))
                {
                    HasUserName = true;
                    Username = settings.Element("MsUser")?.Value;
                    PasswordEncrypted = settings.Element("MsPassword")?.Value;
                }
                else
                {
                    HasUserName = false;
                    PasswordEncrypted = settings.Element("UserPassword")?.Value;
                }
            }

            public override void ApplySettings()
            {
                var settings = XElement.Parse(ReferencedProfileItem.ReferencedProfile.SettingsXml);
                settings.Element("RemoteServer").Value = Host;
                settings.Element("RemotePort").Value = Port;
                // The flag is read again from the current XML, so values go back into the elements
                // they were loaded from, as long as the flag has not changed in between.
                if (settings.Element("WindowsNTLM") != null && (bool)settings.Element("WindowsNTLM"))
                {
                    settings.Element("MsUser").Value = Username;
                    settings.Element("MsPassword").Value = PasswordEncrypted;
                }
                else
                {
                    settings.Element("UserPassword").Value = PasswordEncrypted;
                }
                ReferencedProfileItem.ReferencedProfile.SettingsXml = settings.ToString(SaveOptions.DisableFormatting);
            }
        }
    }
}
