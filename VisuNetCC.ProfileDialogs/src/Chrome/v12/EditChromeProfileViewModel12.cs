/*
 * Holds the settings a Chrome profile dialog edits as six virtual XmlSetting properties, with a
 * BlockClose flag among them. The constructor passes the profile and device id to the base
 * constructor, then calls the inherited Load and then MarkClean.
 */
using VisuNetCC.ProfileDialogs.Common;
using VisuNetCC.Views.RMDevices.DataTypes;

namespace VisuNetCC.ProfileDialogs.Chrome.v12
{
    public class EditChromeProfileViewModel12 : EditProfileBaseViewModel
    {
        [XmlSetting] public virtual string Url { get; set; }
        [XmlSetting] public virtual bool ShowUrl { get; set; }
        [XmlSetting] public virtual bool DisplayConnectionBar { get; set; }
        [XmlSetting] public virtual bool BlockClose { get; set; }
        /// <summary>
        /// This is the only setting in this class marked Optional, with an empty-string argument.
        /// </summary>
        [XmlSetting(XmlSettingsOptions.Optional, "")] public virtual string DisplayScreenDeviceName { get; set; }
        [XmlSetting] public virtual bool EnableMultiMonitor { get; set; }

        public EditChromeProfileViewModel12(ProfileItem profile, int deviceId) : base(profile, deviceId)
        {
            Load();

            MarkClean();
        }
    }
}
