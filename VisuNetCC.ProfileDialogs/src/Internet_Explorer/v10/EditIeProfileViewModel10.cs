/*
 * Holds the settings of an Internet Explorer profile for editing, one XmlSetting-tagged
 * auto-property per setting and no rules between them. Construction passes the profile item and
 * device id to the base view model and then calls Load followed by MarkClean.
 */
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC.ProfileDialogs.Common;

namespace VisuNetCC.ProfileDialogs.Internet_Explorer.v10
{
    public class EditIeProfileViewModel10 : EditProfileBaseViewModel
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
        public virtual bool ConnectionBarPinned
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

        //We must use me the string.Empty Param here. Otherwise we WILL have crashes when accessing the value with other codepages than en_us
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
        /// Keep Load before MarkClean: MarkClean called first would run before any loaded value is
        /// in place.
        /// </summary>
        public EditIeProfileViewModel10(
            ProfileItem profile, 
            int deviceId)
            : base (profile, deviceId)
        {
            this.Load();
            this.MarkClean();
        }
    }
}
