/*
 * Lets the user pick which credential task to run, held as a CredentialsPathEnum. The choice is
 * read from the parent wizard model on load and written back on Next and Back. On Next, the pages
 * after this one are removed and rebuilt for the chosen path, and the parent's action model is set
 * to match. The Info commands open a generic info dialog combining each task's localized
 * description and content.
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
    public class SelectCredentialActionPageViewModel : PageViewModelBase, ISupportWizardNextCommand,
        ISupportWizardBackCommand
    {
        /// <summary>
        /// Backing field for SelectedPath; OnLoaded sets it from the wizard model.
        /// </summary>
        private CredentialsPathEnum selectedPath;

        /// <summary>
        /// Resolved from the IoC container in OnLoaded; the Info commands use it.
        /// </summary>
        private IDialogService dialogService;

        public SelectCredentialActionPageViewModel()
        {
            this.ShowBackButton = true;
            this.ShowNextButton = true;
            this.ShowCancelButton = true;
        }

        public CredentialsPathEnum SelectedPath
        {
            get
            {
                return selectedPath;
            }
            set
            {
                // SetProperty raises a notification only when the value actually differs.
                this.SetProperty(ref selectedPath, value, () => SelectedPath);
            }
        }

        [Command]
        public virtual void InfoChangeDeviceAccount()
        {
            this.ShowInfoDialog(Strings.SelectCredentialActionPageView_ChangePasswordTitle,
                Strings.SelectCredentialActionPageView_ChangePasswordDescription,
                Strings.SelectCredentialActionPageView_ChangePasswordContent);
        }

        [Command]
        public virtual void InfoUpdateProfile()
        {
            this.ShowInfoDialog(Strings.SelectCredentialActionPageView_UpdateProfileTitle,
                Strings.SelectCredentialActionPageView_UpdateProfileDescription,
                Strings.SelectCredentialActionPageView_UpdateProfileContent);
        }

        [Command]
        public virtual void InfoUpdateAutoLogon()
        {
            this.ShowInfoDialog(Strings.SelectCredentialActionPageView_UpdateAutoLogonTitle,
                Strings.SelectCredentialActionPageView_UpdateAutoLogonDescription,
                Strings.SelectCredentialActionPageView_UpdateAutoLogonContent);
        }

        [Command]
        public virtual void InfoUpdateCommunication()
        {
            this.ShowInfoDialog(Strings.SelectCredentialActionPageView_UpdateCommunicationAuthenticationTitle,
                Strings.SelectCredentialActionPageView_UpdateCommunicationAuthenticationDescription,
                Strings.SelectCredentialActionPageView_UpdateCommunicationAuthenticationContent);
        }

        /// <summary>
        /// The body is the description, a blank line, then the content. The dialog has one OK
        /// button and uses the generic info template named GenericInfoDialog.
        /// </summary>
        private void ShowInfoDialog(string title, string description, string content)
        {
            content = description + Environment.NewLine + Environment.NewLine + content;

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

        public override void OnLoaded()
        {
            this.dialogService = IoC.Instance.Get<IDialogService>();
            var model = (CredentialWizardViewModel)Parent;
            this.SelectedPath = model.CredentialWizardModel.Path;
        }

        /// <summary>
        /// The path is stored in the parent's model before the pages are rebuilt, so the model
        /// holds the choice even in the default branch.
        /// </summary>
        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            var parentViewModel = (CredentialWizardViewModel)Parent;
            parentViewModel.CredentialWizardModel.Path = this.SelectedPath;
            parentViewModel.RemoveAllFollowingPages();

            switch (this.SelectedPath)
            {
                // Unlike the other paths, this one adds no ending pages here.
                case CredentialsPathEnum.ChangeDeviceAccountPath:
                    parentViewModel.AddSelectChangePasswordPagesPage();
                    parentViewModel.SetActionChangeCredentialModel();
                    break;

                case CredentialsPathEnum.UpdateProfileCredentials:
                    parentViewModel.AddUpdateProfileCredentialsPage();
                    parentViewModel.AddEndingPages();
                    parentViewModel.SetActionUpdateProfileCredentialModel();
                    break;

                case CredentialsPathEnum.UpdateAutoLogon:
                    parentViewModel.AddUpdateAutoLogonPage();
                    parentViewModel.AddEndingPages();
                    parentViewModel.SetActionUpdateAutoLogonCredentialModel();
                    break;

                // Two pages are added, the Shell6 page first and then the Shell5 page, before the
                // ending pages.
                case CredentialsPathEnum.UpdateCommunicationAddress:
                    parentViewModel.AddUpdateShell6CommunicationPage();
                    parentViewModel.AddUpdateShell5CommunicationPage();
                    parentViewModel.AddEndingPages();
                    parentViewModel.SetActionUpdateCommunicationCredentialModel();
                    break;

                // Any other path value leaves no pages after this one and sets no action model.
                default:
                    return;
            }
        }

        /// <summary>
        /// Going Back keeps the choice in the model without touching the page list.
        /// </summary>
        public override void OnInternalBack(object sender, EventArgs eventArgs)
        {
            var parentViewModel = (CredentialWizardViewModel)Parent;
            parentViewModel.CredentialWizardModel.Path = this.SelectedPath;
        }

        #region ISupportWizard region
        /// <summary>
        /// Next is never blocked on this page; OnInternalNext handles an unmatched path by adding
        /// no pages.
        /// </summary>
        public bool CanGoForward
        {
            get
            {
                return true;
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
