/*
 * Shows a modal dialog for entering several license keys and returns the keys the view model
 * supplies. The result is an empty list on cancel, on an unrecognised dialog result, or when the
 * view model does not flag the keys as valid. Both buttons record which one was pressed in the
 * view model's PressedDialogButton, and any view model property change re-evaluates the OK
 * button's can-execute state.
 */
namespace VisuNetCC.Commands.RMDevice
{
    using System;
    using System.Collections.Generic;

    using DevExpress.Mvvm;

    using VisuNetCC.Dialogs;
    using VisuNetCC.Infrastructure;
    using VisuNetCC.Properties;

    using System.Windows;

    /// <summary>
    /// Show the dialog for adding multiple license keys.
    /// Returns a list with valid license keys as result of the dialog.
    /// </summary>
    public class AddMultipleLicensesCommand
    {
        private readonly IDialogService dialogService;

        public AddMultipleLicensesCommand()
        {
            this.dialogService = IoC.Instance.Get<IDialogService>();
        }

        public List<string> Execute(List<string> allLicenses, List<Version> shellVersions)
        {
            var vm = this.GetViewModel(shellVersions, allLicenses);

            var addButton = new UICommand
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                IsCancel = false,
                Command = new DelegateCommand(() =>
                {
                    vm.PressedDialogButton = MessageBoxResult.OK;
                }),
                Id = MessageBoxResult.OK,
                Tag = MessageBoxResult.OK
            };

            vm.PropertyChanged += (s, e) =>
                {
                    ((DelegateCommand)addButton.Command).RaiseCanExecuteChanged();
                };

            var cancelButton = new UICommand
            {
                Caption = Strings.DialogButton_Cancel,
                IsCancel = true,
                Command = new DelegateCommand(() =>
                {
                    vm.PressedDialogButton = MessageBoxResult.Cancel;
                }),
                Id = MessageBoxResult.Cancel,
                Tag = MessageBoxResult.Cancel
            };

            // Every failure path returns an empty list rather than null, so callers can iterate
            // the result without a null check.
            var result = this.dialogService.ShowDialog(new[] { addButton, cancelButton }, "Add License Keys", "AddMultipleLicenseKeysDialog", vm);
            if (result?.Tag is MessageBoxResult messageBoxResult)
            {
                if (messageBoxResult != MessageBoxResult.OK)
                {
                    Log.Debug(this, $"Add License Canceled!");
                    return new List<string>();
                }
            }
            else
            {
                Log.Debug(this, "Unexpected Dialog result.");
                return new List<string>();
            }

            // The returned keys are whatever the view model's GetLicensesList produces; this
            // command does not check or normalize them itself.
            return (vm.LicensesAreValidAndAddThem)
                ? vm.GetLicensesList()
                : new List<string>();
        }

        /// <summary>
        /// Virtual so a subclass can supply a different view model; Execute obtains its view model
        /// only through this method.
        /// </summary>
        public virtual AddMultipleLicenseKeysViewModel GetViewModel(List<Version> shellVersions, List<string> allLicenses)
        {
            var result = new AddMultipleLicenseKeysViewModel(shellVersions, allLicenses);
            return result;
        }
    }
}
