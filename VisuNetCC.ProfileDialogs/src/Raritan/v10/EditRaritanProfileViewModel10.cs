/*
 * Holds the settings of a Raritan profile for editing as XmlSetting-tagged auto-properties with no
 * logic of their own; the constructor passes the profile item and device id to the base, then
 * calls Load and MarkClean.
 */
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC.ProfileDialogs.Common;

namespace VisuNetCC.ProfileDialogs.Raritan.v10
{
    public class EditRaritanProfileViewModel10 : EditProfileBaseViewModel
    {
        [XmlSetting]
        public virtual string RemoteServer
        {
            get; 
            set;
        }

        /// <summary>
        /// A plain auto-property here: enabling it changes no other setting.
        /// </summary>
        [XmlSetting]
        public virtual bool LifenessCheckEnabled
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual bool AddAkc
        {
            get; 
            set;
        }
        [XmlSetting(XmlSettingsOptions.Optional, "") ]
        public virtual string DisplayScreenDeviceName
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
        public virtual bool ConnectionBarPinned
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

        [XmlSetting]
        public virtual bool Fullscreen
        {
            get;
            set;
        }

        /// <summary>
        /// Load runs before MarkClean, so MarkClean acts on the state Load leaves behind.
        /// </summary>
        public EditRaritanProfileViewModel10(
            ProfileItem profile,
            int deviceId) : base(profile, deviceId)
        {
            this.Load();
            this.MarkClean();
        }
    }
}
