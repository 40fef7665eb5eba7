/*
 * Backs the dialog for an Internet Explorer profile: each property tagged with XmlSetting is one
 * editable setting with no logic of its own. The constructor hands the profile item and device id
 * to the base view model, then calls Load and MarkClean.
 */
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC.ProfileDialogs.Common;

namespace VisuNetCC.ProfileDialogs.InternetExplorer.v12
{
    public class EditIeProfileViewModel12 : EditProfileBaseViewModel
    {
        [XmlSetting]
        public virtual string Url
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual bool ShowUrl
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
        public virtual bool BlockClose
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual bool ShowScriptErrors
        {
            get; 
            set;
        }

        [XmlSetting]
        public virtual bool ShowContextMenu
        {
            get;
            set;
        }

        //We ned the string.Empty param here. Otherwise we will have crashes when accessing the value with other codepages than en_us
        [XmlSetting(XmlSettingsOptions.Optional, "")]
        public virtual string DisplayScreenDeviceName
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
        /// <summary>
        /// MarkClean has to stay after Load; called first, it would run before the loaded values
        /// are in place.
        /// </summary>
        public EditIeProfileViewModel12(
            ProfileItem profile, 
            int deviceId) : base (profile, deviceId)
        {
            this.Load();
            this.MarkClean();
        }
    }
}
