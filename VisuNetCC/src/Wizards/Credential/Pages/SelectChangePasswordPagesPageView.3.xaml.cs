/*
 * Lets the user tick which change-password pages the credential wizard shows next. Each checkbox
 * property reads and writes a flag on the parent wizard's CredentialWizardModel, which OnLoaded
 * obtains; until then the getters report false. On Next the pages after this one are removed and
 * rebuilt from the ticked flags in a fixed order, followed by the ending pages, and the parent
 * then refreshes its action model. Forward is allowed only while at least one box is ticked.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Credential.Models;

namespace VisuNetCC.Wizards.Credential.Pages
{
    public class SelectChangePasswordPagesPageViewModel : PageViewModelBase, ISupportWizardNextCommand,
        ISupportWizardBackCommand
    {
        /// <summary>
        /// Holds the parent's CredentialWizardModel once the page is loaded and stays null until
        /// OnLoaded runs.
        /// </summary>
        private CredentialWizardModel model;
        /// <summary>
        /// Set in OnLoaded; the info commands need it.
        /// </summary>
        private IDialogService dialogService;
        
        public SelectChangePasswordPagesPageViewModel()
        {
            ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        /// <summary>
        /// The getter falls back to false while no model is set, but the setter dereferences model,
        /// so OnLoaded must run first. The other four flags follow the same pattern.
        /// </summary>
        public bool IsChangeLocalUserChecked
        {
            get
            {
                return model?.IsChangeLocalUserChecked ?? false;
            }
            set
            {
                this.SetProperty(this.model.IsChangeLocalUserChecked, value, x => this.model.IsChangeLocalUserChecked = x);
            }
        }

        public bool IsChangeLocalUserRoleChecked
        {
            get
            {
                return model?.IsChangeLocalUserRoleChecked ?? false;
            }
            set
            {
                this.SetProperty(this.model.IsChangeLocalUserRoleChecked, value, x => this.model.IsChangeLocalUserRoleChecked = x);
            }
        }

        public bool IsChangeDesktopSharingChecked
        {
            get
            {
                return model?.IsChangeDesktopSharingChecked ?? false;
            }
            set
            {
                this.SetProperty(this.model.IsChangeDesktopSharingChecked, value, x => this.model.IsChangeDesktopSharingChecked = x);
            }
        }

        public bool IsChangeSmartScreenSaverChecked
        {
            get
            {
                return model?.IsChangeSmartScreenSaverChecked ?? false;
            }
            set
            {
                this.SetProperty(this.model.IsChangeSmartScreenSaverChecked, value, x => this.model.IsChangeSmartScreenSaverChecked = x);
            }
        }

        public bool IsChangeFactoryResetChecked
        {
            get
            {
                return model?.IsChangeFactoryResetChecked ?? false;
            }
            set
            {
                this.SetProperty(this.model.IsChangeFactoryResetChecked, value, x => this.model.IsChangeFactoryResetChecked = x);
            }
        }

        [Command]
        public virtual void InfoChangeUser()
        {
            this.ShowInfoDialog(Strings.SelectChangePasswordPagesPageView_ChangeLocalUserTitle, Strings.SelectChangePasswordPagesPageView_ChangeLocalUserDescription);
        }

        [Command]
        public virtual void InfoChangeUserRole()
        {
            this.ShowInfoDialog(Strings.SelectChangePasswordPagesPageView_ChangeLocalUserRoleTitle, Strings.SelectChangePasswordPagesPageView_ChangeLocalUserRoleDescription);
        }

        [Command]
        public virtual void InfoChangeDesktopSharing()
        {
            this.ShowInfoDialog(Strings.SelectChangePasswordPagesPageView_ChangeDesktopSharingTitle, Strings.SelectChangePasswordPagesPageView_ChangeDesktopSharingDescription);
        }

        [Command]
        public virtual void InfoChangeSmartScreenSaver()
        {
            this.ShowInfoDialog(Strings.SelectChangePasswordPagesPageView_ChangeSmartScreenSaverTitle, Strings.SelectChangePasswordPagesPageView_ChangeSmartScreenSaverDescription);
        }

        [Command]
        public virtual void InfoChangeFactoryReset()
        {
            this.ShowInfoDialog(Strings.SelectChangePasswordPagesPageView_ChangeFactoryResetTitle, Strings.SelectChangePasswordPagesPageView_ChangeFactoryResetDescription);
        }

        /// <summary>
        /// Shows the description followed by a line break in the generic info dialog, under the
        /// given title, with one default OK button whose Id and Tag are MessageBoxResult.OK.
        /// </summary>
        private void ShowInfoDialog(string title, string description)
        {
            string msg = description + System.Environment.NewLine;

            UICommand okResult = new UICommand()
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                IsCancel = false,
                Id = MessageBoxResult.OK,
                Tag = MessageBoxResult.OK
            };

            GenericInfoViewModel viewModel = new GenericInfoViewModel("Info", $"All infos about '{title}'", msg);
            this.dialogService.ShowDialog(new[] { okResult }, title, "GenericInfoDialog", viewModel);
        }

        /// <summary>
        /// Takes the parent's model and raises PropertyChanged so bound controls can read the flags
        /// now backed by it.
        /// </summary>
        public override void OnLoaded()
        {
            this.dialogService = IoC.Instance.Get<IDialogService>();
            var parent = (CredentialWizardViewModel)Parent;
            this.model = parent.CredentialWizardModel;
            this.RaisePropertyChanged();
        }

        /// <summary>
        /// Following pages are cleared first, so going back and changing the ticks doesn't keep
        /// pages from an earlier pass. Pages are added in the order local user, user role, desktop
        /// sharing, smart screen saver, factory reset, whatever order the boxes were ticked in, and
        /// the ending pages always come last.
        /// </summary>
        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            var parent = (CredentialWizardViewModel)Parent;
            parent.CredentialWizardModel = this.model;
            parent.RemoveAllFollowingPages();

            if (this.IsChangeLocalUserChecked)
            {
                parent.AddChangeLocalUserPage();
            }

            if (this.IsChangeLocalUserRoleChecked)
            {
                parent.AddChangeLocalUserRolePage();
            }

            if (this.IsChangeDesktopSharingChecked)
            {
                parent.AddChangeDesktopSharingPage();
            }

            if (this.IsChangeSmartScreenSaverChecked)
            {
                parent.AddChangeSmartScreenSaverPage();
            }

            if (this.IsChangeFactoryResetChecked)
            {
                parent.AddChangeFactoryResetPage();
            }

            parent.AddEndingPages();
            // The action model is refreshed only after the page list is complete.
            parent.RefreshActionModel();
        }

        /// <summary>
        /// Back leaves the page list as it is and only hands the model back to the parent.
        /// </summary>
        public override void OnInternalBack(object sender, EventArgs eventArgs)
        {
            var parent = (CredentialWizardViewModel)Parent;
            parent.CredentialWizardModel = this.model;
        }

        public bool CanGoForward
        {
            get
            {
                // With no box ticked there would be no change pages to add, so Next stays
                // disabled.
                return this.IsChangeLocalUserChecked || 
                       this.IsChangeLocalUserRoleChecked ||
                       this.IsChangeDesktopSharingChecked ||
                       this.IsChangeSmartScreenSaverChecked ||
                       this.IsChangeFactoryResetChecked;
            }
        }

        public void OnGoForward(System.ComponentModel.CancelEventArgs e)
        {
        }

        public bool CanGoBack
        {
            get
            {
                // Back is always allowed from this page.
                return true;
            }
        }

        public void OnGoBack(System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}
