/*
 * Backs the wizard page where the user picks which golden-master profiles to clone. On load it
 * fills AllGoldenMasterProfiles and SelectedProfiles from the shared CloneDeviceModel. On Next or
 * Back it writes the selection back, and Next also rebuilds the edit pages so there is one per
 * selected profile.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;

using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC.Wizards.CloneDevice.Model;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
    public class SelectProfilesPageViewModel : PageViewModelBase, ISupportWizardNextCommand
    {
        private CloneDeviceModel model;

        public ObservableCollection<ProfileItem> AllGoldenMasterProfiles { get; } = new ObservableCollection<ProfileItem>();
        public ObservableCollection<ProfileItem> SelectedProfiles { get; } = new ObservableCollection<ProfileItem>();

        public SelectProfilesPageViewModel()
        {
            ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        public override void OnLoaded()
        {
            model = ((CloneDeviceWizardViewModel)Parent).CloneDeviceModel;
            RefreshData();
        }

        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            // The model is updated first because each edit page looks up its profile in
            // model.SelectedProfiles. Old edit pages are removed before new ones are added, so
            // repeated passes do not pile them up. Example: three selected profiles yield exactly
            // three edit pages.
            UpdateModel();
            ((CloneDeviceWizardViewModel)Parent).RemovePages(typeof(EditProfilePageView));
            ((CloneDeviceWizardViewModel)Parent).AddEditProfilePages(SelectedProfiles.Count);
        }

        public override void OnInternalBack(object sender, EventArgs eventArgs)
        {
            UpdateModel();
        }

        private void ClearData()
        {
            AllGoldenMasterProfiles.Clear();
            SelectedProfiles.Clear();
        }

        public void RefreshData()
        {
            ClearData();

            if (model.AllGoldenMasterProfiles.Count > 0)
            {
                model.AllGoldenMasterProfiles.ForEach(x =>
                {
                    AllGoldenMasterProfiles.Add(x);
                });
            }
            else
            {
                // With no cached list, ProfileItems are built from the golden master copy's
                // ProfilesInfo and stored in the model, so later visits reuse these same objects
                // instead of building new ones.
                model.GoldenMaster.CloneCopyDevice.OfflineData.OfflineData.ProfilesInfo.ForEach(x =>
                {
                    AllGoldenMasterProfiles.Add(ProfileItem.Create(x));
                });

                model.AllGoldenMasterProfiles.Clear();

                AllGoldenMasterProfiles.ForEach(x =>
                {
                    model.AllGoldenMasterProfiles.Add(x);
                });
            }

            // Restores any earlier selection from the model.
            if (model.SelectedProfiles.Count > 0)
            {
                model.SelectedProfiles.ForEach(x =>
                {
                    SelectedProfiles.Add(x);
                });
            }
        }

        private void UpdateModel()
        {
            model.SelectedProfiles.Clear();

            SelectedProfiles.ForEach(x =>
            {
                model.SelectedProfiles.Add(x);
            });
        }

        #region Interface ISupportWizardNextCommand

        public bool CanGoForward => model != null;

        public void OnGoForward(CancelEventArgs e)
        {
        }

        #endregion
    }
}
