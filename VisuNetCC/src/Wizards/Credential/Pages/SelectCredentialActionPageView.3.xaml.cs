/*
 * Lets the user choose which credential task the wizard performs and builds the remaining pages
 * for that choice. The choice is read from the parent wizard's model on load and stored back on
 * Next and Back. On Next the pages after this one are removed, the path's pages and usually the
 * ending pages are added, and the parent's action model is set for that path. The four info
 * commands each show a description and further content for one option.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.ComponentModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Credential.Models;

namespace VisuNetCC.Wizards.Credential.Pages
{
    public class SelectCredentialActionPageViewModel : PageViewModelBase, ISupportWizardNextCommand,
        ISupportWizardBackCommand
    {
        /// <summary>
        /// Bound to the choice in the view; SetProperty raises a change notification only when the
        /// value differs.
        /// </summary>
        private CredentialsPathEnum selectedPath;

        private IDialogService dialogService;

        public SelectCredentialActionPageViewModel()
        {
            ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        public CredentialsPathEnum SelectedPath
        {
            get
            {
                return this.selectedPath;
            }
            set
            {
                this.SetProperty(ref this.selectedPath, value);
            }
        }

        [Command]
        public virtual void InfoChangeDeviceAccount()
        {
            this.ShowInfoDialog(Strings.SelectCredentialActionPageView_ChangePasswordTitle, Strings.SelectCredentialActionPageView_ChangePasswordDescription, Strings.SelectCredentialActionPageView_ChangePasswordContent);
        }

        [Command]
        public virtual void InfoUpdateProfile()
        {
            this.ShowInfoDialog(Strings.SelectCredentialActionPageView_UpdateProfileTitle, Strings.SelectCredentialActionPageView_UpdateProfileDescription, Strings.SelectCredentialActionPageView_UpdateProfileContent);
        }

        [Command]
        public virtual void InfoUpdateAutoLogon()
        {
            this.ShowInfoDialog(Strings.SelectCredentialActionPageView_UpdateAutoLogonTitle, Strings.SelectCredentialActionPageView_UpdateAutoLogonDescription, Strings.SelectCredentialActionPageView_UpdateAutoLogonContent);
        }

        [Command]
        public virtual void InfoUpdateCommunication()
        {
            this.ShowInfoDialog(Strings.SelectCredentialActionPageView_UpdateCommunicationAuthenticationTitle, Strings.SelectCredentialActionPageView_UpdateCommunicationAuthenticationDescription, Strings.SelectCredentialActionPageView_UpdateCommunicationAuthenticationContent);
        }

        /// <summary>
        /// Joins description and content with a blank line between them and shows the result in the
        /// generic info dialog with a single default OK button.
        /// </summary>
        private void ShowInfoDialog(string title, string description, string content)
        {
            string msg = description + System.Environment.NewLine + System.Environment.NewLine + content;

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
        /// The dialog service is fetched here, so the info commands need the page to be loaded; the
        /// path preselects whatever the model last held.
        /// </summary>
        public override void OnLoaded()
        {
            this.dialogService = IoC.Instance.Get<IDialogService>();
            this.SelectedPath = ((CredentialWizardViewModel)this.Parent).CredentialWizardModel.Path;
        }

        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            var parent = (CredentialWizardViewModel)this.Parent;
            parent.CredentialWizardModel.Path = this.SelectedPath;
            // Removing the following pages first makes a changed choice replace the previous pages
            // instead of adding to them.
            parent.RemoveAllFollowingPages();

            switch (this.SelectedPath)
            {
                // This path adds only the selection page; that page adds its own change pages and
                // the ending pages on its Next, so no ending pages are added here.
                case CredentialsPathEnum.ChangeDeviceAccountPath:
                    parent.AddSelectChangePasswordPagesPage();
                    parent.SetActionChangeCredentialModel();
                    break;
                case CredentialsPathEnum.UpdateProfileCredentials:
                    parent.AddUpdateProfileCredentialsPage();
                    parent.AddEndingPages();
                    parent.SetActionUpdateProfileCredentialModel();
                    break;
                case CredentialsPathEnum.UpdateAutoLogon:
                    parent.AddUpdateAutoLogonPage();
                    parent.AddEndingPages();
                    parent.SetActionUpdateAutoLogonCredentialModel();
                    break;
                // Communication updates get two pages, the Shell6 page before the Shell5 page, and
                // then the ending pages.
                case CredentialsPathEnum.UpdateCommunicationAddress:
                    parent.AddUpdateShell6CommunicationPage();
                    parent.AddUpdateShell5CommunicationPage();
                    parent.AddEndingPages();
                    parent.SetActionUpdateCommunicationCredentialModel();
                    break;
                // Any other path value adds no pages after this one and sets no action model.
                default:
                    break;
            }
        }

        /// <summary>
        /// Only the path is stored on Back; the page list is left as it is.
        /// </summary>
        public override void OnInternalBack(object sender, EventArgs eventArgs)
        {
            ((CredentialWizardViewModel)Parent).CredentialWizardModel.Path = this.SelectedPath;
        }

        public bool CanGoForward
        {
            get
            {
                // Next is always allowed, even for a path value the switch does not handle, which
                // then adds no pages.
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
    }
}
