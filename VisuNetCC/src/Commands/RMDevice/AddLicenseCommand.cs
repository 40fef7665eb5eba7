/*
 * Asks for one license key in a modal dialog and returns it normalized, or null when the dialog is
 * canceled or returns an unexpected result. The Okay button's can-execute check runs
 * AddLicenseCanExecute against the existing keys and shell versions. That check is re-evaluated on
 * every view-model property change, so the button stays disabled until the typed key passes.
 */
using System.Collections.Generic;
using System;
using DevExpress.Mvvm;
using System.Windows;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Properties;
using System.ComponentModel;
using VisuNetCC4.Shared.Services;
using VisuNetServiceContracts;
using VisuNetCC.Infrastructure.Helper;

namespace VisuNetCC.Commands.RMDevice
{
    public class AddLicenseCommand
    {
        private readonly IDialogService dialogService;

        public AddLicenseCommand()
        {
            // The dialog service comes from the IoC container at construction, not from a
            // parameter.
            dialogService = IoC.Instance.Get<IDialogService>();
        }

        public string Execute(List<string> allLicenses, List<Version> shellVersions)
        {
            var addLicenseKeyViewModel = GetViewModel(shellVersions, allLicenses);

            var addButton = new UICommand() {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                IsCancel = false,
                Command = new DelegateCommand(() => { }, () => AddLicenseCanExecute(addLicenseKeyViewModel.LicenseKey, allLicenses, shellVersions), true),
                Id = MessageResult.OK,
                Tag = MessageResult.OK
            };
            // Any property change, such as an edit of the key, makes the Okay button recheck its
            // can-execute state.
            addLicenseKeyViewModel.PropertyChanged += (s, e) => {
                ((DelegateCommand)addButton.Command).RaiseCanExecuteChanged();
            };

            var cancelButton = new UICommand() {
                Caption = Strings.DialogButton_Cancel,
                IsCancel = true,
                Id = MessageResult.Cancel,
                Tag = MessageResult.Cancel
            };

            var addLicenseDialogResult = dialogService.ShowDialog(new[] { addButton, cancelButton }, "Add License Key", nameof(AddLicenseKeyDialog), addLicenseKeyViewModel);
            // Only a MessageResult tag is accepted. A null result or any other tag returns
            // null, like cancel.
            if (addLicenseDialogResult?.Tag != null && addLicenseDialogResult.Tag is MessageResult messageBoxResult) {
                if (messageBoxResult != MessageResult.OK) {
                    Log.Debug(this, "Add License Canceled!");
                    return null;
                }
            }
            else {
                Log.Debug(this, "Unexpected Dialog result.");
                return null;
            }

            // The key is normalized the same way as in the check, so the returned key matches what
            // was validated.
            return LicenseHelper.NormalizeLicenseKey(addLicenseKeyViewModel.LicenseKey);
        }

        /// <summary>
        /// A key is accepted if it is not blank after normalization and is valid for at least one
        /// shell version. A key already in the list is accepted only if it is time-restricted
        /// (demo).
        /// </summary>
        protected bool AddLicenseCanExecute(string key, List<string> allLicenses, List<Version> shellVersions)
        {
            var newKey = LicenseHelper.NormalizeLicenseKey(key);

            if (string.IsNullOrWhiteSpace(newKey)) {
                return false;
            }

            var licInfo = LicenseInfoEnum.None;
            var keyValid = false;

            // Shell versions are tried in order, and the loop stops at the first one the key is
            // valid for. Only that version's license information is used below. Example: with
            // versions [a, b] and a key valid only for b, licInfo comes from b. An empty list
            // leaves keyValid false, so the key is rejected.
            foreach (var shellVersion in shellVersions) {
                if (LicenseInformationService.IsValidLicense(newKey, shellVersion)) {
                    keyValid = true;
                    licInfo = LicenseInformationService.GetLicenseInformation(newKey, shellVersion);
                    break;
                }
            }

            if (!keyValid) {
                return false;
            }

            // Example: a key already in allLicenses whose info is CCDemo passes. The same
            // duplicate with any non-demo type is rejected.
            if (allLicenses.Contains(newKey) && // Allow multiple time-restricted (demo) licenses
                licInfo != LicenseInfoEnum.ProDemo && licInfo != LicenseInfoEnum.CCDemo && licInfo != LicenseInfoEnum.DRDCDemo) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// This is virtual so a derived class can build a different view model.
        /// </summary>
        public virtual AddLicenseKeyViewModel GetViewModel(List<Version> shellVersions, List<string> allLicenses)
        {
            return new AddLicenseKeyViewModel(shellVersions, allLicenses);
        }
    }
}
