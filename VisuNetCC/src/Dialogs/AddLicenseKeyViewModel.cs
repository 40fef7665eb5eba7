/*
 * Validates one license key typed into a dialog and shows its localized license type. WPF binding
 * asks the IDataErrorInfo indexer for an error after LicenseKey changes. The indexer normalizes
 * the key and queries LicenseInformationService for each shell version in turn. It then checks
 * AllLicenses for duplicates and writes the matching localized type into LicenseTypeLocalized as
 * it goes. The returned string is the error the view shows, and null means the key is accepted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Mvvm;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Helper;
using VisuNetCC.Properties;

namespace VisuNetCC.Dialogs
{
    using VisuNetCC4.Shared.Services;
    using VisuNetServiceContracts;

    public class AddLicenseKeyViewModel : BindableBase, IDataErrorInfo
    {
        /// <summary>
        /// Maps each validated property name to whether its last validation gave an error. The
        /// indexer writes an entry on every call.
        /// </summary>
        protected readonly Dictionary<string, bool> isInvalid = new Dictionary<string, bool>();
        private string licenseKey;
        private string licenseTypeLocalized;

        /// <summary>
        /// Both lists are stored as given. The indexer enumerates them whenever the key is not
        /// blank, so they must not be null by then. LicenseTypeLocalized starts as the localized
        /// text for LicenseInfoEnum.Invalid.
        /// </summary>
        public AddLicenseKeyViewModel(List<Version> shellVersions, List<string> allLicenses)
        {
            this.ShellVersions = shellVersions;
            this.AllLicenses = allLicenses;
            this.LicenseTypeLocalized = Enums.ResourceManager.GetString(
                string.Format("LicenseInfoEnum_{0}", LicenseInfoEnum.Invalid));
        }

        public string LicenseKey
        {
            get { return this.licenseKey; }
            // The key is trimmed before it is stored, so leading or trailing spaces never reach
            // validation.
            set { this.SetProperty(ref this.licenseKey, value.Trim()); }
        }

        public string LicenseTypeLocalized
        {
            get
            {
                return this.licenseTypeLocalized;
            }

            set
            {
                // Trim is null-conditional because resource lookups assigned here can return null.
                // The indexer then replaces blank values with "Invalid".
                this.SetProperty(ref this.licenseTypeLocalized, value?.Trim());
            }
        }

        public List<Version> ShellVersions { get; }

        public List<string> AllLicenses { get; set; }

        /// <summary>
        /// No object-level error is reported; errors come only per property through the indexer.
        /// </summary>
        public string Error => null;

        /// <summary>
        /// Runs on each validation request from binding and returns the error text for columnName,
        /// or null. Only LicenseKey is checked, so any other name yields null and is recorded as
        /// valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                Log.Debug(this, $"Validate {columnName}");
                string result = null;

                if (columnName == nameof(this.LicenseKey))
                {
                    // A blank key gets the localized Invalid text both as its type and as its
                    // error. "Invalid" is the fallback when the resource is missing or blank.
                    if (string.IsNullOrWhiteSpace(this.LicenseKey))
                    {
                        var tempInformation = LicenseInfoEnum.Invalid;
                        this.LicenseTypeLocalized = Enums.ResourceManager.GetString(
                            string.Format("LicenseInfoEnum_{0}", tempInformation));

                        if (string.IsNullOrWhiteSpace(this.LicenseTypeLocalized))
                        {
                            this.LicenseTypeLocalized = "Invalid";
                        }

                        result = Enums.ResourceManager.GetString(
                            "LicenseInfoEnum_" + tempInformation.ToString());

                        if (string.IsNullOrWhiteSpace(result))
                        {
                            result = "Invalid";
                        }
                    }
                    else
                    {
                        // The duplicate check below also uses this normalized form, so AllLicenses
                        // is compared against normalized keys.
                        var normalizedLicenseKey = LicenseHelper.NormalizeLicenseKey(this.LicenseKey);

                        var data = LicenseInfoEnum.Invalid;
                        // Shell versions are tried in list order. An outdated result keeps
                        // searching and any other result stops at that version. With an empty
                        // list, data stays Invalid.
                        foreach (var shellVersion in this.ShellVersions)
                        {
                            data = LicenseInformationService.GetLicenseInformation(normalizedLicenseKey, shellVersion);
                            this.LicenseTypeLocalized = Enums.ResourceManager.GetString(
                            string.Format("LicenseInfoEnum_{0}", data));

                            if (string.IsNullOrWhiteSpace(this.LicenseTypeLocalized))
                            {
                                this.LicenseTypeLocalized = "Invalid";
                            }

                            // An outdated result sets the message from the Strings resources under
                            // "Enums" plus the enum name. If a later version returns anything
                            // else, result is reset to null. Example: with versions [a, b],
                            // WrongShellVersion for a and another value for b, data ends as b's
                            // value and result ends as null.
                            if (data == LicenseInfoEnum.WrongShellVersion)
                            {
                                result = Strings.ResourceManager.GetString("Enums" + data.ToString());
                            }
                            else
                            {
                                result = null;
                                break;
                            }
                        }

                        // When the final value has any of its low eight bits set, the loop's
                        // message is replaced by the localized text for that value.
                        if (((int)data & 0xFF) != 0)
                        {
                            result = Enums.ResourceManager.GetString(
                                string.Format("LicenseInfoEnum_{0}", data));

                            if (string.IsNullOrWhiteSpace(result))
                            {
                                result = "Invalid";
                            }
                        }

                        // A key already in AllLicenses counts as a duplicate. This check runs
                        // last, so it wins over the earlier messages.
                        if (this.AllLicenses.Contains(normalizedLicenseKey))
                        {
                            data = LicenseInfoEnum.Duplicated;
                            this.LicenseTypeLocalized = Enums.ResourceManager.GetString(
                                string.Format("LicenseInfoEnum_{0}", data));

                            if (string.IsNullOrWhiteSpace(this.LicenseTypeLocalized))
                            {
                                this.LicenseTypeLocalized = "Invalid";
                            }

                            result = Enums.ResourceManager.GetString(
                                "LicenseInfoEnum_" + data.ToString());

                            if (string.IsNullOrWhiteSpace(result))
                            {
                                result = "Invalid";
                            }
                        }
                    }
                }

                this.isInvalid[columnName] = result != null;

                return result;
            }
        }
    }
}
