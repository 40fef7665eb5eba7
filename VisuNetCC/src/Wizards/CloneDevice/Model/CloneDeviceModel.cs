/*
 * Holds the clone wizard's shared choices: the golden master source device, the profiles and
 * target devices picked, and switches for what is cloned.
 */
using System.Collections.Generic;

using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Views.RMDevices.DataTypes;

namespace VisuNetCC.Wizards.CloneDevice.Model
{
    public class CloneDeviceModel
    {
        /// <summary>
        /// The collections are get-only, so they are changed in place and the reference itself
        /// never changes.
        /// </summary>
        public List<ProfileItem> AllGoldenMasterProfiles { get; } = new List<ProfileItem>();

        public List<ProfileItem> SelectedProfiles { get; } = new List<ProfileItem>();

        /// <summary>
        /// Both clone switches start enabled, while GoldenMaster starts null and
        /// IsKeepExistingProfilesEnabled false until set.
        /// </summary>
        public bool IsCloneDeviceSettingsEnabled { get; set; } = true;

        public bool IsCloneProfilesEnabled { get; set; } = true;

        public List<string> NotEditedProfiles { get; } = new List<string>();

        public List<string> EditedProfiles { get; } = new List<string>();

        public List<CloneDeviceItem> AllAvailableDevices { get; } = new List<CloneDeviceItem>();

        public List<CloneDeviceItem> SelectedDevicesForCloningOldConfig { get; } = new List<CloneDeviceItem>();

        public List<CloneDeviceItem> SelectedDevicesForCloningNewConfig { get; } = new List<CloneDeviceItem>();

        public CloneDeviceItem GoldenMaster { get; set; }

        public bool IsKeepExistingProfilesEnabled { get; set; }
    }
}
