/*
 * Shows a password dialog for the credential wizard and returns the old and new passwords entered,
 * or null on cancel or an unexpected result. The view model receives the selected-device count and
 * the validator. The OK button's enablement follows vm.IsPasswordValid and is re-evaluated on each
 * property change of the view model. The dialog service comes from the IoC container in the
 * constructor, so it must be registered before this command is created.
 */
using System.Windows;

using DevExpress.Mvvm;

using VisuNetCC.DataTypes;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Helper.PasswordValidator;
using VisuNetCC.Properties;

namespace VisuNetCC.Commands
{
    public class CredentialWizardChangeOldAndNewPasswordCommand
    {
        private readonly IDialogService dialogService;

        public CredentialWizardChangeOldAndNewPasswordCommand()
        {
            dialogService = IoC.Instance.Get<IDialogService>();
        }

        public OldAndNewPasswordItem Execute(int countOfSelectedDevices,
            PasswordValidatorBase passwordValidator)
        {
            var vm = GetViewModel(countOfSelectedDevices, passwordValidator);

            var addButton = new UICommand
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                IsCancel = false,
                Command = new DelegateCommand(() => {}, () => CanExecute(vm), true),
                Id = MessageBoxResult.OK,
                Tag = MessageBoxResult.OK
            };
            // Re-queries CanExecute after any view model property change, so OK becomes enabled as
            // soon as the entered password turns valid.
            vm.PropertyChanged += (s, e) => { ((DelegateCommand)addButton.Command).RaiseCanExecuteChanged(); };


            var cancelCommand = new UICommand
            {
                Caption = Strings.DialogButton_Cancel,
                IsCancel = true,
                Id = MessageBoxResult.Cancel,
                Tag = MessageBoxResult.Cancel
            };

            var addUicommand = dialogService.ShowDialog(new[] { addButton, cancelCommand }, "Edit Password", "CredentialWizardChangeOldAndNewPasswordDialog",
                vm);

            // Tags hold System.Windows MessageBoxResult values, so the type test must use that
            // type and not MessageResult.
            if (addUicommand?.Tag is not MessageBoxResult result)
            {
                Log.Debug(this, "Unexpected Dialog result.");
                return null;
            }

            if (result != MessageBoxResult.OK)
            {
                Log.Debug(this, "Dialog Canceled!");
                return null;
            }

            // No validation is repeated here; validity rests on OK having been enabled only while
            // IsPasswordValid was true.
            return new OldAndNewPasswordItem()
            {
                OldPassword = vm.OldPassword1,
                NewPassword = vm.Password1
            };
        }

        protected CredentialWizardChangeOldAndNewPasswordViewModel GetViewModel(int countOfSelectedDevices,
            PasswordValidatorBase passwordValidator)
        {
            return new CredentialWizardChangeOldAndNewPasswordViewModel(countOfSelectedDevices, passwordValidator);
        }

        private bool CanExecute(CredentialWizardChangeOldAndNewPasswordViewModel vm)
        {
            bool canExecute = vm.IsPasswordValid;
            return canExecute;
        }
    }
}
