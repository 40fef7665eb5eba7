/*
 * Holds the settings a Chrome profile dialog edits as six virtual properties tagged XmlSetting.
 * The constructor passes the profile and device id to the base constructor, then calls the
 * inherited Load and then MarkClean.
 */
using VisuNetCC.ProfileDialogs.Common;
using VisuNetCC.Views.RMDevices.DataTypes;

namespace VisuNetCC.ProfileDialogs.Chrome.v10
{
    public class EditChromeProfileViewModel10 : EditProfileBaseViewModel
    {
        [XmlSetting] public virtual string Url { get; set; }
        [XmlSetting] public virtual bool ShowUrl { get; set; }
        [XmlSetting] public virtual bool DisplayConnectionBar { get; set; }
        [XmlSetting] public virtual bool ConnectionBarPinned { get; set; }
        /// <summary>
        /// This is the only property here marked Optional, with an empty-string argument. The
        /// others use the bare attribute.
        /// </summary>
        [XmlSetting(XmlSettingsOptions.Optional, "")] public virtual string DisplayScreenDeviceName { get; set; }
        [XmlSetting] public virtual bool EnableMultiMonitor { get; set; }

        public EditChromeProfileViewModel10(ProfileItem profile, int deviceId) : base(profile, deviceId)
        {
            Load();

            MarkClean();
        }
    }
}
