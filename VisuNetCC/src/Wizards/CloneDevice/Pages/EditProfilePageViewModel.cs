/*
 * Drives one profile-editing step of the clone wizard. When shown, it picks a selected profile
 * from the shared CloneDeviceModel, loads that profile's entry from each device chosen for cloning
 * into CloneDeviceProfileItems, and sets which columns to show from the golden master's copy. The
 * model's NotEditedProfiles and EditedProfiles lists carry the work order across page instances.
 * Next pushes the current guid onto EditedProfiles, Back returns it to the front of
 * NotEditedProfiles, and OnLoaded takes from one list or the other depending on the direction the
 * wizard moved. Both exits apply the row settings first.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;

using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;

using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Wizards.CloneDevice.Model;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
    public class EditProfilePageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand
    {
        public const string PLACE_HOLDER = "(XXXXXXXX)";

        /// <summary>
        /// Shared wizard state, taken from the parent in OnLoaded; it stays null until then, which
        /// keeps CanGoForward and CanGoBack false.
        /// </summary>
        private CloneDeviceModel model;

        private string wizardTitle = string.Empty;

        public ObservableCollection<CloneDeviceProfileItem> CloneDeviceProfileItems { get; } = new ObservableCollection<CloneDeviceProfileItem>();

        private Geometry icon;
        private bool showUserName = true;
        private bool showPassword = true;
        private bool showPort = true;

        public EditProfilePageViewModel()
        {
            ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        private String CurrentProfileGuid { get; set; }

        private VisuNetCC.Views.RMDevices.DataTypes.ProfileItem CurrentProfile { get; set; }

        public string WizardTitle
        {
            get => wizardTitle;
            set => SetProperty(ref wizardTitle, value, nameof(WizardTitle));
        }

        public Geometry Icon
        {
            get => icon;
            set => SetProperty(ref icon, value, nameof(Icon));
        }

        public bool ShowUserName
        {
            get => showUserName;
            set => SetProperty(ref showUserName, value, nameof(ShowUserName));
        }

        public bool ShowPassword
        {
            get => showPassword;
            set => SetProperty(ref showPassword, value, nameof(ShowPassword));
        }

        public bool ShowPort
        {
            get => showPort;
            set => SetProperty(ref showPort, value, nameof(ShowPort));
        }

        public override void OnLoaded()
        {
            model = ((CloneDeviceWizardViewModel)Parent).CloneDeviceModel;

            // Moving forward takes the oldest unedited profile, and moving back reopens the most
            // recently edited one. Example: with A, B, C unedited, page one takes A and Next
            // pushes A onto EditedProfiles. Page two takes B. Back reinserts B ahead of C, then
            // page one reloads and pops A again.
            if ((Parent.LastDirectionNext) && (model.NotEditedProfiles.Count > 0))
            {
                CurrentProfileGuid = model.NotEditedProfiles[0];
                model.NotEditedProfiles.Remove(CurrentProfileGuid);
            }
            else
            {
                if (model.EditedProfiles.Any())
                {
                    CurrentProfileGuid = model.EditedProfiles[model.EditedProfiles.Count - 1];
                    model.EditedProfiles.Remove(CurrentProfileGuid);
                }
            }

            // Single throws unless exactly one selected profile has this guid.
            CurrentProfile = model.SelectedProfiles.Where(x => string.Equals(x.ReferencedProfile.Guid, CurrentProfileGuid, StringComparison.OrdinalIgnoreCase)).Single();
            WizardTitle    = "Edit Profile - " + this?.CurrentProfile?.ReferencedProfile?.Name;
            Icon           = CurrentProfile.Icon;
            UpdateTableColumns(CurrentProfile);

            CloneDeviceProfileItems.Clear();

            // Collects the current guid's profile from each cloning device's copy. A device
            // without that profile adds no row.
            foreach (CloneDeviceItem device in model.SelectedDevicesForCloningNewConfig)
            {
                foreach (var profile in device.CloneCopyDevice.OfflineData.OfflineData.ProfilesInfo)
                {
                    if (string.Equals(profile.Guid, CurrentProfileGuid, StringComparison.OrdinalIgnoreCase))
                    {
                        CloneDeviceProfileItems.Add(CloneDeviceProfileItem.Create(profile, device.CloneCopyDevice));
                    }
                }
            }
        }

        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            SetProfileInfos();
            model.EditedProfiles.Add(CurrentProfileGuid);
        }

        /// <summary>
        /// Row settings are applied here too, so edits are kept when going back. The guid goes to
        /// the front so the next forward visit picks it first.
        /// </summary>
        public override void OnInternalBack(object sender, EventArgs eventArgs)
        {
            SetProfileInfos();
            model.NotEditedProfiles.Insert(0, CurrentProfileGuid);
        }

        /// <summary>
        /// Column visibility comes from the golden master's copy of the profile rather than the
        /// targets, so every row shares one set of columns.
        /// </summary>
        private void UpdateTableColumns(VisuNetCC.Views.RMDevices.DataTypes.ProfileItem profile)
        {
            CloneDeviceProfileItem profileItem = CloneDeviceProfileItem.Create(profile, model.GoldenMaster.CloneCopyDevice);

            ShowPort     = profileItem.HasPort;
            ShowUserName = profileItem.HasUserName;
            ShowPassword = profileItem.HasPassword;
        }

        private void SetProfileInfos()
        {
            CloneDeviceProfileItems.ForEach(x =>
            {
                x.ApplySettings();
            });
        }

        #region Interface ISupportWizardNextCommand

        /// <summary>
        /// Blocked until OnLoaded has set the model and found a profile to edit.
        /// </summary>
        public bool CanGoForward => CurrentProfileGuid != null && model != null;

        public void OnGoForward(CancelEventArgs e)
        {

        }

        #endregion

        #region Interface ISupportWizardBackCommand

        public bool CanGoBack => CurrentProfileGuid != null && model != null;

        public void OnGoBack(CancelEventArgs e)
        {

        }

        #endregion
    }
}
