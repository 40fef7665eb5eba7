/*
 * Backs the wizard page that shows the golden master device being cloned and lets the user choose
 * what to clone. OnLoaded reads the three clone options from the shared CloneDeviceModel, along
 * with the golden master's host name, description, IP addresses, shell version and serial number.
 * Next and Back write only the three options back. Next also decides from the clone-profiles
 * option whether the profile selection step is part of the wizard.
 */
using System;
using System.ComponentModel;

using DevExpress.Mvvm;

using VisuNetCC.Wizards.CloneDevice.Model;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
    public class SelectSourcePageViewModel : PageViewModelBase, ISupportWizardNextCommand
    {
        private CloneDeviceModel model;

        private string hostName;
        private string description;
        private string firstIP;
        private string secondIP;
        private string rmShellVersion;
        private string serialNumber;
        /// <summary>
        /// Unlike the other two options this starts false, though RefreshData overwrites all three
        /// from the model on load.
        /// </summary>
        private bool isKeepExistingProfilesEnabled;
        private bool isCloneDeviceSettingsEnabled = true;
        private bool isCloneProfilesEnabled = true;

        public SelectSourcePageViewModel()
        {
            ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        #region properties

        public bool IsCloneDeviceSettingsEnabled
        {
            get => isCloneDeviceSettingsEnabled;
            set => SetProperty(ref isCloneDeviceSettingsEnabled, value, nameof(IsCloneDeviceSettingsEnabled));
        }

        public bool IsCloneProfilesEnabled
        {
            get => isCloneProfilesEnabled;
            set => SetProperty(ref isCloneProfilesEnabled, value, nameof(IsCloneProfilesEnabled));
        }

        public bool IsKeepExistingProfilesEnabled
        {
            get => isKeepExistingProfilesEnabled;
            set => SetProperty(ref isKeepExistingProfilesEnabled, value, nameof(IsKeepExistingProfilesEnabled));
        }

        public string HostName
        {
            get => hostName;
            set => SetProperty(ref hostName, value, nameof(HostName));
        }

        public string Description
        {
            get => description;
            set => SetProperty(ref description, value, nameof(Description));
        }

        public string FirstIP
        {
            get => firstIP;
            set => SetProperty(ref firstIP, value, nameof(FirstIP));
        }

        public string SecondIP
        {
            get => secondIP;
            set => SetProperty(ref secondIP, value, nameof(SecondIP));
        }

        public string RMShellVersion
        {
            get => rmShellVersion;
            set => SetProperty(ref rmShellVersion, value, nameof(RMShellVersion));
        }

        public string SerialNumber
        {
            get => serialNumber;
            set => SetProperty(ref serialNumber, value, nameof(SerialNumber));
        }

        #endregion

        public override void OnLoaded()
        {
            model = ((CloneDeviceWizardViewModel)Parent).CloneDeviceModel;
            RefreshData();
        }

        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            // Options are saved before the page list changes. Any existing profile selection page
            // is removed first, so toggling the option and passing Next again leaves at most one.
            // With cloning profiles turned off, no selection page is added.
            UpdateModel();
            ((CloneDeviceWizardViewModel)Parent).RemovePages(typeof(SelectProfilePageView));

            if (IsCloneProfilesEnabled)
            {
                ((CloneDeviceWizardViewModel)Parent).AddSelectProfilePages(1);
            }
        }

        public override void OnInternalBack(object sender, EventArgs eventArgs)
        {
            UpdateModel();
        }

        /// <summary>
        /// Runs on every load, so the page always shows the model's current options and golden
        /// master details.
        /// </summary>
        public void RefreshData()
        {
            IsCloneDeviceSettingsEnabled = model.IsCloneDeviceSettingsEnabled;
            IsCloneProfilesEnabled       = model.IsCloneProfilesEnabled;
            IsKeepExistingProfilesEnabled = model.IsKeepExistingProfilesEnabled;

            HostName = model.GoldenMaster.HostName;
            Description = model.GoldenMaster.Description;
            FirstIP = model.GoldenMaster.FirstIp;
            SecondIP = model.GoldenMaster.SecondIp;
            RMShellVersion = model.GoldenMaster.ShellVersion;
            SerialNumber = model.GoldenMaster.Serial;
        }

        /// <summary>
        /// Only the options go back; the device fields are display values read from the golden
        /// master.
        /// </summary>
        private void UpdateModel()
        {
            model.IsCloneDeviceSettingsEnabled = IsCloneDeviceSettingsEnabled;
            model.IsCloneProfilesEnabled = IsCloneProfilesEnabled;
            model.IsKeepExistingProfilesEnabled = IsKeepExistingProfilesEnabled;
        }

        #region Interface ISupportWizardNextCommand

        /// <summary>
        /// Next requires a loaded model and at least one of profiles or device settings to be
        /// cloned; keeping existing profiles alone is not enough.
        /// </summary>
        public bool CanGoForward => model != null && (IsCloneProfilesEnabled || IsCloneDeviceSettingsEnabled);

        public void OnGoForward(CancelEventArgs e)
        {
        }

        #endregion
    }
}
