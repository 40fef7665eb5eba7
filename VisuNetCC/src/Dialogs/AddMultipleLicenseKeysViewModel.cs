/*
 * Lets the user paste several license keys, one per line, and accepts them only if every key
 * passes validation. GetLicensesList splits and normalizes the text. ValidateLicenses checks each
 * key against LicenseInformationService for the listed shell versions and against AllLicenses, and
 * returns the first failure as "type: key". OnClose runs that check when OK was pressed and sets
 * LicensesAreValidAndAddThem to tell the caller whether to add the keys.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using DevExpress.Mvvm;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Helper;
using VisuNetCC.Properties;

namespace VisuNetCC.Dialogs
{
    using System.ComponentModel;
    using System.Windows;

    using DevExpress.Xpf.Core;

    using VisuNetCC4.Shared.Services;
    using VisuNetServiceContracts;

    public class AddMultipleLicenseKeysViewModel : BindableBase, IDocumentContent
    {
        protected readonly Dictionary<string, bool> isInvalid = new Dictionary<string, bool>();
        private string licenseKey;
        /// <summary>
        /// OnClose reads this to decide whether to validate, so it has to hold the pressed button
        /// before the dialog closes.
        /// </summary>
        public MessageResult PressedDialogButton;
        private readonly IMessageBoxService messageBoxService;

        public AddMultipleLicenseKeysViewModel(List<Version> shellVersions, List<string> allLicenses)
        {
            // Null lists are replaced by empty ones, so validation never enumerates null. With an
            // empty ShellVersions, no service lookup happens.
            this.ShellVersions = shellVersions ?? new List<Version>();
            this.AllLicenses = allLicenses ?? new List<string>();
            // Resolved once here and used by OnClose to report the first failing key.
            this.messageBoxService = IoC.Instance.Get<IMessageBoxService>();
        }

        public string LicenseKey
        {
            get { return this.licenseKey; }
            // Trimming the whole text drops leading and trailing blank lines, so a trailing
            // newline adds no empty entry.
            set { this.SetProperty(ref this.licenseKey, value.Trim()); }
        }

        public List<Version> ShellVersions { get; }

        public List<string> AllLicenses { get; set; }

        public bool LicensesAreValidAndAddThem { get; set; }

        public List<string> GetLicensesList()
        {
            if (string.IsNullOrEmpty(this.LicenseKey))
            {
                Log.Debug(this, "LicenseKeys null or empty.");
                return new List<string>();
            }

            // Empty entries are kept, so a blank line between two keys becomes its own entry.
            // Example: "K1", a blank line and "K2" give three entries, and each one passes through
            // NormalizeLicenseKey.
            var licenseKeyList = this.LicenseKey.Split(new[] { Environment.NewLine }, StringSplitOptions.None)
                    .Select(LicenseHelper.NormalizeLicenseKey).ToList();
            
            return licenseKeyList;
        }

        /// <summary>
        /// Returns null when every key passes; otherwise it returns a message for the first failing
        /// key, and later keys are not checked.
        /// </summary>
        public string ValidateLicenses()
        {
            var licenseKeyList = this.GetLicensesList();
            // With no text at all, the message is the localized Invalid text followed by ": " and
            // no key.
            if (licenseKeyList.Any() == false)
            {
                return Enums.ResourceManager.GetString(
                           string.Format("LicenseInfoEnum_{0}", LicenseInfoEnum.Invalid))
                       + ": ";
            }

            foreach (var license in licenseKeyList)
            {
                Log.Debug(this, $"Validate {license}");

                // A blank entry fails at once with the localized Invalid text followed by the
                // entry.
                if (string.IsNullOrWhiteSpace(license))
                {
                    var tempInformation = LicenseInfoEnum.Invalid;
                    var tempLicenseTypeLocalized = Enums.ResourceManager.GetString(
                        string.Format("LicenseInfoEnum_{0}", tempInformation));

                    if (string.IsNullOrWhiteSpace(tempLicenseTypeLocalized))
                    {
                        tempLicenseTypeLocalized = "Invalid";
                    }

                    return tempLicenseTypeLocalized + ": " + license;
                }
                    
                // Entries are normalized again here, before the service lookup and the duplicate
                // check.
                var normalizedLicenseKey = LicenseHelper.NormalizeLicenseKey(license);

                var data = LicenseInfoEnum.Invalid;
                // Outdated results keep searching the next shell version, and any other result
                // stops. With no shell versions, data stays Invalid.
                foreach (var shellVersion in this.ShellVersions)
                {
                    data = LicenseInformationService.GetLicenseInformation(normalizedLicenseKey, shellVersion);

                    if (data != LicenseInfoEnum.WrongShellVersion)
                    {
                        break;
                    }
                }

                // A final value with any of its low eight bits set fails this key with the
                // localized text for that value.
                if (((int)data & 0xFF) != 0)
                {
                    var result = Enums.ResourceManager.GetString(
                        string.Format("LicenseInfoEnum_{0}", data));

                    if (string.IsNullOrWhiteSpace(result))
                    {
                        result = "Invalid";
                    }

                    return result + ": " + license;
                }

                // Keys already in AllLicenses are duplicates.
                if (this.AllLicenses.Contains(normalizedLicenseKey))
                {
                    data = LicenseInfoEnum.Duplicated;
                    var tmpLicenseTypeLocalized = Enums.ResourceManager.GetString(
                        string.Format("LicenseInfoEnum_{0}", data));

                    if (string.IsNullOrWhiteSpace(tmpLicenseTypeLocalized))
                    {
                        tmpLicenseTypeLocalized = "Invalid";
                    }
                    return tmpLicenseTypeLocalized + ": " + license;
                }
            }

            return null;
        }

        /// <summary>
        /// Only an OK press triggers validation. Any other button marks the keys as not to be added
        /// and lets the dialog close.
        /// </summary>
        public void OnClose(CancelEventArgs e)
        {
            if (this.PressedDialogButton == MessageResult.OK)
            {
                string formatError = this.ValidateLicenses();
                if (formatError != null)
                {
                    this.messageBoxService.ShowMessage(
                        formatError,
                        "Invalid License",
                        MessageButton.OK,
                        MessageIcon.Error);

                    this.LicensesAreValidAndAddThem = false;
                    // Cancelling keeps the dialog open so the user can correct the reported key.
                    e.Cancel = true;
                    return;
                }

                this.LicensesAreValidAndAddThem = true;
            }
            else
            {
                this.LicensesAreValidAndAddThem = false;
            }
        }

        public void OnDestroy()
        {
        }

        public IDocumentOwner DocumentOwner { get; set; }

        public object Title { get; }
    }
}
