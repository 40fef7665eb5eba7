using System.Xml.Linq;
using System.Windows.Media;
using DevExpress.Mvvm;
using VisuNetServiceContracts;

namespace VisuNetCC.Views.RMDevices.DataTypes
{
    /// <summary>
    /// A profile of a device as the views show it: the profile itself, its host and user read from
    /// its settings XML, and its live state. The kind is chosen from the profile's Type.
    /// </summary>
    public abstract class ProfileItem : BindableBase
    {
        #region [Protected members]
        /// <summary>
        /// Path data of the kind's icon. The Geometry is made only when Icon is read, so an item
        /// used for its data alone never touches WPF.
        /// </summary>
        protected abstract string IconData { get; }

        protected abstract void UpdateProfileInfo(XElement settings);

        protected ProfileItem(ProfileInformation source)
        {
            Update(source);
        }
        #endregion

        #region [Public members]
        public Geometry Icon => Geometry.Parse(IconData);

        /// <summary>
        /// Null input gives null. The kind is found by a case-insensitive part of Type (as the
        /// folders of the profile kinds are named, with or without "Plugin."); an unknown Type
        /// gives null, so callers must skip or handle it. A null Type throws here.
        /// </summary>
        public static ProfileItem Create(ProfileInformation source)
        {
            if (source == null)
            {
                return null;
            }

            string lower = source.Type.ToLower();
            if (lower.Contains("clonedisplay"))
            {
                return new ProfileItemCloneDisplay(source);
            }
            else if (lower.Contains("drdc"))
            {
                return new ProfileItemDrdc(source);
            }
            else if (lower.Contains("raritan"))
            {
                return new ProfileItemRaritanKvm(source);
            }
            else if (lower.Contains("chrome"))
            {
                return new ProfileItemChrome(source);
            }
            else if (lower.Contains("internetexplorer"))
            {
                return new ProfileItemIE(source);
            }
            else if (lower.Contains("rdp"))
            {
                return new ProfileItemRdp(source);
            }
            else if (lower.Contains("vnc"))
            {
                return new ProfileItemVnc(source);
            }
            else
            {
                return null;
            }
        }

        public ProfileInformation ReferencedProfile { get; private set; }

        public string Host { get; protected set; }

        public string Username { get; protected set; }

        /// <summary>
        /// Null while the device reports no state for this profile.
        /// </summary>
        public ProfileStateEnum? ProfileState
        {
            get => GetProperty(() => ProfileState);
            set => SetProperty(() => ProfileState, value);
        }

        public void Update(ProfileInformation source)
        {
            // Null or malformed settings XML throws here.
            this.ReferencedProfile = source;
            UpdateProfileInfo(XElement.Parse(source.SettingsXml));
            RaisePropertyChanged();
        }
        #endregion
    }

    /// <summary>
    /// Browser profile: the URL is its host, and it has no user.
    /// </summary>
    public class ProfileItemChrome : ProfileItem
    {
        public ProfileItemChrome(ProfileInformation source) : base(source)
        {
        }

        protected override string IconData => "M16,0A16,16 0 1 1 15.99,0z M16,10A6,6 0 1 0 16.01,10z";

        protected override void UpdateProfileInfo(XElement settings)
        {
            Host = settings.Element("Url")?.Value;
        }
    }

    public class ProfileItemIE : ProfileItem
    {
        public ProfileItemIE(ProfileInformation source) : base(source)
        {
        }

        protected override string IconData => "M0,0L32,0 32,28 0,28z M2,6L2,26 30,26 30,6z";

        protected override void UpdateProfileInfo(XElement settings)
        {
            Host = settings.Element("Url")?.Value;
        }
    }

    /// <summary>
    /// Desktop sharing: a server and a password, no user.
    /// </summary>
    public class ProfileItemCloneDisplay : ProfileItem
    {
        public ProfileItemCloneDisplay(ProfileInformation source) : base(source)
        {
        }

        protected override string IconData => "M0,0L20,0 20,14 0,14z M12,10L32,10 32,24 12,24z";

        protected override void UpdateProfileInfo(XElement settings)
        {
            Host = settings.Element("RemoteServer")?.Value;
        }
    }

    public class ProfileItemDrdc : ProfileItem
    {
        public ProfileItemDrdc(ProfileInformation source) : base(source)
        {
        }

        protected override string IconData => "M0,0L32,0 32,22 0,22z M12,24L20,24 20,28 12,28z";

        protected override void UpdateProfileInfo(XElement settings)
        {
            Host = settings.Element("RemoteServer")?.Value;
            Username = settings.Element("UserName")?.Value;
        }
    }

    public class ProfileItemRaritanKvm : ProfileItem
    {
        public ProfileItemRaritanKvm(ProfileInformation source) : base(source)
        {
        }

        protected override string IconData => "M0,8L32,8 32,24 0,24z M4,12L28,12 28,20 4,20z";

        protected override void UpdateProfileInfo(XElement settings)
        {
            Host = settings.Element("RemoteServer")?.Value;
            Username = settings.Element("UserName")?.Value;
        }
    }

    public class ProfileItemRdp : ProfileItem
    {
        public ProfileItemRdp(ProfileInformation source) : base(source)
        {
        }

        protected override string IconData => "M0,0L32,0 32,22 0,22z M2,2L2,20 30,20 30,2z M10,26L22,26 22,28 10,28z";

        protected override void UpdateProfileInfo(XElement settings)
        {
            Host = settings.Element("RemoteServer")?.Value;
            Username = settings.Element("UserName")?.Value;
        }
    }

    /// <summary>
    /// With Windows NTLM the user is MsUser; otherwise the profile has only a password.
    /// </summary>
    public class ProfileItemVnc : ProfileItem
    {
        public ProfileItemVnc(ProfileInformation source) : base(source)
        {
        }

        protected override string IconData => "M0,0L32,0 32,22 0,22z M8,6L24,6 24,16 8,16z M10,26L22,26 22,28 10,28z";

        protected override void UpdateProfileInfo(XElement settings)
        {
            Host = settings.Element("RemoteServer")?.Value;
            var ntlm = settings.Element("WindowsNTLM");
            Username = ntlm != null && (bool)ntlm ? settings.Element("MsUser")?.Value : null;
        }
    }
}
