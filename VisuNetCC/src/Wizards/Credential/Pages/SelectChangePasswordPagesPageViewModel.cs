/*
 * Lets the user pick which credential areas to change: local user, user role, desktop sharing,
 * smart screen saver and factory reset. The checkbox properties read and write the parent wizard's
 * CredentialWizardModel, taken in OnLoaded; before that, each getter returns false. On Next, the
 * pages after this one are rebuilt with one page per checked option, followed by the ending pages.
 * Each Info command opens a generic info dialog with that option's localized title and
 * description.
 */
using System;
using System.ComponentModel;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Credential.Models;

namespace VisuNetCC.Wizards.Credential.Pages
{
    public class SelectChangePasswordPagesPageViewModel : PageViewModelBase, ISupportWizardNextCommand,
        ISupportWizardBackCommand
    {
        #region fields

        /// <summary>
        /// Same object as the parent wizard's CredentialWizardModel, so checkbox changes land
        /// directly in the wizard's model; null until OnLoaded.
        /// </summary>
        private CredentialWizardModel model;

        /// <summary>
        /// Resolved from the IoC container in OnLoaded; the Info commands use it.
        /// </summary>
        private IDialogService dialogService;

        #endregion

        /// <summary>
        /// Back, Next and Cancel are all shown; whether Next is enabled comes from CanGoForward.
        /// </summary>
        public SelectChangePasswordPagesPageViewModel()
        {
            this.ShowBackButton = true;
            this.ShowNextButton = true;
            this.ShowCancelButton = true;
        }

        /// <summary>
        /// The getter falls back to false while no model is loaded, and the setter stores the value
        /// on the model through the callback. The other four option properties below follow the
        /// same pattern.
        /// </summary>
        public bool IsChangeLocalUserChecked
        {
            get
            {
                return this.model?.IsChangeLocalUserChecked ?? false;
            }
            set
            {
                this.SetProperty(this.model.IsChangeLocalUserChecked, value, x =>
                {
                    this.model.IsChangeLocalUserChecked = x;
                }, nameof(IsChangeLocalUserChecked));

            }
        }

        public bool IsChangeLocalUserRoleChecked
        {
            get
            {
                return this.model?.IsChangeLocalUserRoleChecked ?? false;
            }
            set
            {
                this.SetProperty(this.model.IsChangeLocalUserRoleChecked, value, x =>
                {
                    this.model.IsChangeLocalUserRoleChecked = x;
                }, nameof(IsChangeLocalUserRoleChecked));
            }
        }

        public bool IsChangeDesktopSharingChecked
        {
            get
            {
                return this.model?.IsChangeDesktopSharingChecked ?? false;
            }
            set
            {
                this.SetProperty(this.model.IsChangeDesktopSharingChecked, value, x =>
                {
                    this.model.IsChangeDesktopSharingChecked = x;
                }, nameof(IsChangeDesktopSharingChecked));
            }
        }

        public bool IsChangeSmartScreenSaverChecked
        {
            get
            {
                return this.model?.IsChangeSmartScreenSaverChecked ?? false;
            }
            set
            {
                this.SetProperty(this.model.IsChangeSmartScreenSaverChecked, value, x =>
                {
                    this.model.IsChangeSmartScreenSaverChecked = x;
                }, nameof(IsChangeSmartScreenSaverChecked));
            }
        }

        public bool IsChangeFactoryResetChecked
        {
            get
            {
                return this.model?.IsChangeFactoryResetChecked ?? false;
            }
            set
            {
                this.SetProperty(this.model.IsChangeFactoryResetChecked, value, x =>
                {
                    this.model.IsChangeFactoryResetChecked = x;
                }, nameof(IsChangeFactoryResetChecked));
            }
        }

        [Command]
        public virtual void InfoChangeUser()
        {
            this.ShowInfoDialog(Strings.SelectChangePasswordPagesPageView_ChangeLocalUserTitle,
                Strings.SelectChangePasswordPagesPageView_ChangeLocalUserDescription);
        }

        [Command]
        public virtual void InfoChangeUserRole()
        {
            this.ShowInfoDialog(Strings.SelectChangePasswordPagesPageView_ChangeLocalUserRoleTitle,
                Strings.SelectChangePasswordPagesPageView_ChangeLocalUserRoleDescription);
        }

        [Command]
        public virtual void InfoChangeDesktopSharing()
        {
            this.ShowInfoDialog(Strings.SelectChangePasswordPagesPageView_ChangeDesktopSharingTitle,
                Strings.SelectChangePasswordPagesPageView_ChangeDesktopSharingDescription);
        }

        [Command]
        public virtual void InfoChangeSmartScreenSaver()
        {
            this.ShowInfoDialog(Strings.SelectChangePasswordPagesPageView_ChangeSmartScreenSaverTitle,
                Strings.SelectChangePasswordPagesPageView_ChangeSmartScreenSaverDescription);
        }

        [Command]
        public virtual void InfoChangeFactoryReset()
        {
            this.ShowInfoDialog(Strings.SelectChangePasswordPagesPageView_ChangeFactoryResetTitle,
                Strings.SelectChangePasswordPagesPageView_ChangeFactoryResetDescription);
        }

        /// <summary>
        /// Builds a one-button dialog from the generic info template. The header is the title in
        /// quotes after a fixed English prefix, and the body is the description plus a trailing
        /// newline.
        /// </summary>
        private void ShowInfoDialog(string title, string description)
        {
            var content = description + Environment.NewLine;

            var infoOkayButton = new UICommand
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                IsCancel = false,
                Id = MessageBoxResult.OK,
                Tag = MessageBoxResult.OK
            };

            var infoViewModel = new GenericInfoViewModel("Info", "All infos about '" + title + "'", content);

            dialogService.ShowDialog(
                new UICommand[] { infoOkayButton },
                title,
                "GenericInfoDialog",
                infoViewModel);

        }

        /// <summary>
        /// Takes the parent's model, then raises a change notification, because the checkbox
        /// getters only return real values once model is set.
        /// </summary>
        public override void OnLoaded()
        {
            this.dialogService = IoC.Instance.Get<IDialogService>();
            var model = (CredentialWizardViewModel)Parent;
            this.model = model.CredentialWizardModel;
            this.RaisePropertyChanged();
        }

        /// <summary>
        /// Rebuilds every page after this one in a fixed order: local user, user role, desktop
        /// sharing, smart screen saver, factory reset, then the ending pages. Example: with only
        /// user role and factory reset checked, the wizard continues with the user-role page, the
        /// factory-reset page and the ending pages. Removing the pages first means options
        /// unchecked since an earlier pass leave no page behind.
        /// </summary>
        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            var parentViewModel = (CredentialWizardViewModel)Parent;
            parentViewModel.CredentialWizardModel = this.model;
            parentViewModel.RemoveAllFollowingPages();

            if (this.IsChangeLocalUserChecked)
            {
                parentViewModel.AddChangeLocalUserPage();
            }

            if (this.IsChangeLocalUserRoleChecked)
            {
                parentViewModel.AddChangeLocalUserRolePage();
            }

            if (this.IsChangeDesktopSharingChecked)
            {
                parentViewModel.AddChangeDesktopSharingPage();
            }

            if (this.IsChangeSmartScreenSaverChecked)
            {
                parentViewModel.AddChangeSmartScreenSaverPage();
            }

            if (this.IsChangeFactoryResetChecked)
            {
                parentViewModel.AddChangeFactoryResetPage();
            }

            parentViewModel.AddEndingPages();
            parentViewModel.RefreshActionModel();
        }

        public override void OnInternalBack(object sender, EventArgs eventArgs)
        {
            var parentViewModel = (CredentialWizardViewModel)Parent;
            // Back only writes the model back; the following pages stay as they are until the next
            // Next rebuilds them.
            parentViewModel.CredentialWizardModel = this.model;
        }

        #region ISupportWizard region
        /// <summary>
        /// Next is enabled only while at least one option is checked.
        /// </summary>
        public bool CanGoForward
        {
            get
            {
                return this.IsChangeLocalUserChecked
                       || this.IsChangeLocalUserRoleChecked
                       || this.IsChangeDesktopSharingChecked
                       || this.IsChangeSmartScreenSaverChecked
                       || this.IsChangeFactoryResetChecked;
            }
        }

        public void OnGoForward(CancelEventArgs e)
        {
        }

        public bool CanGoBack
        {
            get
            {
                return true;
            }
        }

        public void OnGoBack(CancelEventArgs e)
        {
        }
        #endregion
    }
}
