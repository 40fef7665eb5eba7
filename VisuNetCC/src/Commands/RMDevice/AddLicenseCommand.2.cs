/*
 * Shows a modal dialog where the user enters one license key. Returns that key in normalized form,
 * or null when the dialog is cancelled or closes without a recognised result. The OK button's
 * command does nothing when run; its can-execute check is what gates the dialog, calling
 * AddLicenseCanExecute with the view model's current key. A key passes when it normalizes to
 * something non-blank and is valid for at least one of the given shell versions. If it is already
 * in the list, it must also report one of the accepted existing or redundant states.
 */
namespace VisuNetCC.Commands.RMDevice
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using DevExpress.Mvvm;

    using VisuNetCC.Dialogs;
    using VisuNetCC.Infrastructure;
    using VisuNetCC.Infrastructure.Helper;
    using VisuNetCC.Properties;

    using VisuNetCC4.Shared.Services;

    using VisuNetServiceContracts;

    using System.Windows;

    /// <summary>
    /// Shows the dialog for adding a new license key.
    /// If successful the normalized license key is returned, otherwise null.
    /// </summary>
    public class AddLicenseCommand
    {
        /// <summary>
        /// Resolved from the IoC container in the constructor, so the container must already hold
        /// an IDialogService when this command is created.
        /// </summary>
        private readonly IDialogService dialogService;

        public AddLicenseCommand()
        {
            this.dialogService = IoC.Instance.Get<IDialogService>();
        }

        public string Execute(List<string> allLicenses, List<Version> shellVersions)
        {
            var addLicenseKeyViewModel = this.GetViewModel(shellVersions, allLicenses);
            var addButton = new UICommand
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                IsCancel = false,
                Command = new DelegateCommand(
                    () => { },
                    () => this.AddLicenseCanExecute(addLicenseKeyViewModel.LicenseKey, allLicenses, shellVersions),
                    true),
                Id = MessageBoxResult.OK,
                Tag = MessageBoxResult.OK
            };

            // Without this handler the OK button would keep the enabled state it had when the
            // dialog opened; every property change on the view model re-runs AddLicenseCanExecute.
            addLicenseKeyViewModel.PropertyChanged += (s, e) =>
                {
                    ((DelegateCommand)addButton.Command).RaiseCanExecuteChanged();
                };

            var cancelButton = new UICommand
            {
                Caption = Strings.DialogButton_Cancel,
                IsCancel = true,
                Id = MessageBoxResult.Cancel,
                Tag = MessageBoxResult.Cancel
            };

            var result = this.dialogService.ShowDialog(
                new[] { addButton, cancelButton },
                "Add License Key",
                "AddLicenseKeyDialog",
                addLicenseKeyViewModel);

            // A null result and a Tag that is not a MessageBoxResult are both treated like a
            // cancel: they log and return null.
            if (result?.Tag is MessageBoxResult messageBoxResult)
            {
                if (messageBoxResult != MessageBoxResult.OK)
                {
                    Log.Debug(this, $"Add License Canceled!");
                    return null;
                }
            }
            else
            {
                Log.Debug(this, "Unexpected Dialog result.");
                return null;
            }

            // The key is normalized again here, so the caller gets the same form that
            // AddLicenseCanExecute compared against allLicenses.
            return LicenseHelper.NormalizeLicenseKey(addLicenseKeyViewModel.LicenseKey);
        }

        protected bool AddLicenseCanExecute(string key, List<string> allLicenses, List<Version> shellVersions)
        {
            string normalizedKey = LicenseHelper.NormalizeLicenseKey(key);
            if (string.IsNullOrWhiteSpace(normalizedKey))
            {
                // no key or no valid key -> not valid
                return false;
            }

            LicenseInfoEnum licenseInformationToCheck = LicenseInfoEnum.LicenseKeyExists_InvalidChecksum;
            bool isValid = false;
            // Only the first shell version that accepts the key supplies the license information;
            // with versions [A, B] that both accept it, B is never queried. An empty shellVersions
            // list leaves isValid false.
            foreach (Version shellVersion in shellVersions)
            {
                if (LicenseInformationService.IsValidLicense(normalizedKey, shellVersion))
                {
                    isValid = true;
                    licenseInformationToCheck = LicenseInformationService.GetLicenseInformation(normalizedKey, shellVersion);
                    break;
                }
            }
            
            if (!isValid)
            {
                // No valid key -> not Valid.
                return false;
            }

            // Contains is an exact string comparison, so an entry in allLicenses only counts as a
            // duplicate when it is stored in the same normalized form.
            var allreadyAdded = allLicenses.Contains(normalizedKey);
            if (allreadyAdded == true)
            {
                var goodStates = new[]
                {
                    LicenseInfoEnum.LicenseKeyIsGood_Exists,
                    LicenseInfoEnum.LicenseKeyRedundant_Base,
                    LicenseInfoEnum.LicenseKeyRedundant_Highend,
                    LicenseInfoEnum.LicenseKeyRedundant_All
                };

                if (!goodStates.Contains(licenseInformationToCheck))
                {
                    return false;
                }
            }

            return true;
        }

        public virtual AddLicenseKeyViewModel GetViewModel(List<Version> shellVersions, List<string> allLicenses)
        {
            var result = new AddLicenseKeyViewModel(shellVersions, allLicenses);
            return result;
        }
    }
}
