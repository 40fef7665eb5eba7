/*
 * Backs the dialog for an Internet Explorer profile: the XmlSetting-tagged auto-properties are its
 * editable settings, and the class adds no logic beyond its constructor. Loading and marking clean
 * happen there, in that order.
 */
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC.ProfileDialogs.Common;

namespace VisuNetCC.ProfileDialogs.InternetExplorer.v20
{
    public class EditIeProfileViewModel20 : EditProfileBaseViewModel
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

        //We must access the value with other codepages than en_us. If we try this without the string.Empty Param, it crashes!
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

        [XmlSetting]
        public virtual bool ShowContextMenu
        {
            get;
            set;
        }

        /// <summary>
        /// The base constructor runs first with the profile item and device id; Load then fills the
        /// settings, and MarkClean must follow it so it acts on the loaded state.
        /// </summary>
        public EditIeProfileViewModel20(
            ProfileItem profile, 
            int deviceId) : base (profile, deviceId)
        {
            this.Load();
            this.MarkClean();
        }
    }
}
