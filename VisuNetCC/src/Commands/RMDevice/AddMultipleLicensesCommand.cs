/*
 * Shows a dialog for entering several license keys and returns the list the view model produces.
 * It returns an empty list on cancel, on an unexpected result, or when the view model does not
 * report the keys as valid. Each button's command records the pressed button on the view model.
 * The Okay button has no can-execute check, so validity is decided only after the dialog closes.
 */
using System.Collections.Generic;
using System;
using DevExpress.Mvvm;
using System.Windows;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Properties;
using System.ComponentModel;


namespace VisuNetCC.Commands.RMDevice
{
    public class AddMultipleLicensesCommand
    {
        private readonly IDialogService dialogService;

        public AddMultipleLicensesCommand()
        {
            dialogService = IoC.Instance.Get<IDialogService>();
        }

        public List<string> Execute(List<string> allLicenses, List<Version> shellVersions)
        {
            var vm = GetViewModel(shellVersions, allLicenses);

            // Each button's command writes its result into PressedDialogButton on the view model.
            var addButton = new UICommand() {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                IsCancel = false,
                Command = new DelegateCommand(() => vm.PressedDialogButton = MessageResult.OK),
                Id = MessageResult.OK,
                Tag = MessageResult.OK
            };
            vm.PropertyChanged += (s, e) => {
                ((DelegateCommand)addButton.Command).RaiseCanExecuteChanged();
            };

            var cancelButton = new UICommand() {
                Caption = Strings.DialogButton_Cancel,
                IsCancel = true,
                Command = new DelegateCommand(() => vm.PressedDialogButton = MessageResult.Cancel),
                Id = MessageResult.Cancel,
                Tag = MessageResult.Cancel
            };

            var addLicenseDialogResult = dialogService.ShowDialog(new[] { addButton, cancelButton }, "Add License Keys", nameof(AddMultipleLicenseKeysDialog), vm);
            // A null result or a tag that is not a MessageResult is treated as cancel.
            if (addLicenseDialogResult?.Tag != null && addLicenseDialogResult.Tag is MessageResult messageBoxResult) {
                if (messageBoxResult != MessageResult.OK) {
                    Log.Debug(this, "Add License Canceled!");
                    return new List<string>();
                }
            }
            else {
                Log.Debug(this, "Unexpected Dialog result.");
                return new List<string>();
            }

            // The keys come from the view model only when LicensesAreValidAndAddThem is true.
            // Every other path returns a new empty list, never null.
            if (vm.LicensesAreValidAndAddThem) {
                return vm.GetLicensesList();
            }
            else {
                return new List<string>();
            }
        }

        /// <summary>
        /// This is virtual so a derived class can replace how the view model is built.
        /// </summary>
        public virtual AddMultipleLicenseKeysViewModel GetViewModel(List<Version> shellVersions, List<string> allLicenses)
        {
            return new AddMultipleLicenseKeysViewModel(shellVersions, allLicenses);
        }
    }
}
