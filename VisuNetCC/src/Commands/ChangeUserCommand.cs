/*
 * Shows a login dialog, then hands the chosen way of logging in to the privilege service and turns
 * each login failure into a message box. Execute fills a fresh view model with the current single
 * sign-on name, shows OK and Cancel, and attempts a login only when the OK tag comes back. Known
 * failure exceptions each map to their own message, and any other exception is logged and shown as
 * a generic error. GetViewModel is virtual and is called once per Execute, so every run starts
 * from a new view model.
 */
using System;
using System.Windows;

using DevExpress.Mvvm;

using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Properties;
using VisuNetCC.Services;

namespace VisuNetCC.Commands
{
    /// <summary>
    /// Shows the project login dialog and logs in either through single sign-on or with the
    /// selected user and password.
    /// </summary>
    public class ChangeUserCommand
    {
        private readonly IDialogService dialogService;
        private readonly IMessageBoxService messageBoxService;
        private readonly ISingleSignOnService singleSignOnService;
        private readonly IPrivilegeService privilegeService;

        public ChangeUserCommand(IDialogService dialogService, IMessageBoxService messageBoxService, ISingleSignOnService singleSignOnService, IPrivilegeService privilegeService)
        {
            this.dialogService = dialogService;
            this.messageBoxService = messageBoxService;
            this.singleSignOnService = singleSignOnService;
            this.privilegeService = privilegeService;
        }

        public void Execute()
        {
            var vm = GetViewModel();
            // The single sign-on name is read before the dialog opens, so the view binds to it
            // from the start.
            vm.SingleSignOn = singleSignOnService.GetCurrentSingleSignOnName();
            // The option is offered only for a non-empty name; a null or "" result from the
            // service gives ShowSso false.
            vm.ShowSso = !string.IsNullOrEmpty(vm.SingleSignOn);

            // Unlike the password and project dialogs, OK has no Command with a CanExecute check,
            // so it can be pressed with any input, and the login call is the only check that runs.
            var okCommand = new UICommand
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                IsCancel = false,
                Id = MessageResult.OK,
                Tag = MessageResult.OK
            };

            var cancelCommand = new UICommand
            {
                Caption = Strings.DialogButton_Cancel,
                IsDefault = false,
                IsCancel = true,
                Id = MessageResult.Cancel,
                Tag = MessageResult.Cancel
            };

            // The Tag of the returned command, not its Id, decides what happens next.
            var addUicommand = dialogService.ShowDialog(new[] { okCommand, cancelCommand }, "Project Login", "ProjectLoginDialog",
                vm);
            // Any result without a MessageResult Tag is treated as no decision, and no login is
            // attempted.
            if (addUicommand?.Tag is not MessageResult result)
            {
                Log.Debug(this, "Unexpected Dialog result.");
                return;
            }

            if (result != MessageResult.OK)
            {
                Log.Debug(this, "Login into Project Canceled!");
                return;
            }

            try
            {
                // When single sign-on is chosen, the selected user and password are ignored.
                if (vm.UseSingleSignOn)
                {
                    privilegeService.LoginWithSSO();
                }
                else
                {
                    // SelectedUser is dereferenced here, so a null selection surfaces as a
                    // NullReferenceException and is handled by the generic catch.
                    privilegeService.LoginUser(vm.SelectedUser.Key, vm.Password);
                }
            }
            catch (UserNotFoundException)
            {
                // The three known failures show a specific message without writing to the log;
                // only the final catch logs the exception.
                messageBoxService.Show(Strings.ChangeUserCommand_Execute_UserNotFoundInsideTheDatabase, Strings.ChangeUserCommand_Execute_UserNotFoundTitle, MessageButton.OK, MessageIcon.Error);
            }
            catch (UserSingleSignOnException)
            {
                messageBoxService.Show(Strings.ChangeUserCommand_Execute_SSOMessage, Strings.ChangeUserCommand_Execute_SSOTitle, MessageButton.OK, MessageIcon.Error);
            }
            catch (UserInvalidPasswordException)
            {
                messageBoxService.Show(Strings.ChangeUserCommand_Execute_InvalidPasswordMessage, Strings.ChangeUserCommand_Execute_InvalidPasswordTitle, MessageButton.OK, MessageIcon.Error);

            }
            catch (Exception exception)
            {
                // This also catches failures thrown by the login calls that are not one of the
                // three known types above.
                Log.Error(this, "Unknown error on login.", exception);
                messageBoxService.Show(Strings.ChangeUserCommand_Execute_UnknownErrorMessage, Strings.ChangeUserCommand_Execute_UnknownErrorTitle, MessageButton.OK, MessageIcon.Error);
            }
        }

        public virtual ProjectLoginViewModel GetViewModel()
        {
            return new ProjectLoginViewModel();
        }
    }
}
