/*
 * Shows a password dialog for the credential wizard and returns the new password as a string, or
 * null on cancel or an unexpected result. The view model gets the selected-device count and the
 * validator. OK is enabled only while vm.IsPasswordValid is true, and that state is rechecked on
 * every property change. The dialog service is resolved from the IoC container in the constructor,
 * so it must be registered before this command is built.
 */
using System.Windows;

using DevExpress.Mvvm;

using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Helper.PasswordValidator;
using VisuNetCC.Properties;

namespace VisuNetCC.Commands
{
    public class CredentialWizardChangePasswordCommand
    {
        private readonly IDialogService dialogService;

        public CredentialWizardChangePasswordCommand()
        {
            dialogService = IoC.Instance.Get<IDialogService>();
        }

        public string Execute(int countOfSelectedDevices,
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
            // Each view model property change raises CanExecuteChanged, so the OK button follows
            // IsPasswordValid while the user types.
            vm.PropertyChanged += (s, e) => { ((DelegateCommand)addButton.Command).RaiseCanExecuteChanged(); };


            var cancelCommand = new UICommand
            {
                Caption = Strings.DialogButton_Cancel,
                IsCancel = true,
                Id = MessageBoxResult.Cancel,
                Tag = MessageBoxResult.Cancel
            };

            var addUicommand = dialogService.ShowDialog(new[] { addButton, cancelCommand }, "Edit Password", "CredentialWizardChangePasswordDialog",
                vm);

            // The Tag type must be MessageBoxResult to match the Tags set on both buttons above.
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

            // Returned without a second validity check; only the OK button's enablement guards it.
            return vm.Password1;
        }

        protected CredentialWizardChangePasswordViewModel GetViewModel(int countOfSelectedDevices,
            PasswordValidatorBase passwordValidator)
        {
            return new CredentialWizardChangePasswordViewModel(countOfSelectedDevices, passwordValidator);
        }

        private bool CanExecute(CredentialWizardChangePasswordViewModel vm)
        {
            bool canExecute = vm.IsPasswordValid;
            return canExecute;
        }
    }
}
