/*
 * Validates a license key typed into a dialog and reports the result to WPF binding through
 * IDataErrorInfo, together with a localized license type label. The constructor takes the shell
 * versions to test against and the keys already known. When binding asks the indexer about
 * LicenseKey, the indexer normalizes the key, asks the license service for its category under each
 * version in turn, and then checks for duplicates. Validation also rewrites LicenseTypeLocalized,
 * so the label follows the last category checked. Each outcome is recorded in isInvalid under its
 * column name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xaml;
using VisuNetCC.Infrastructure.Helper;

namespace VisuNetCC.Dialogs
{
    public class AddLicenseKeyViewModel : DevExpress.Mvvm.BindableBase, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Stays null until the first assignment and is stored trimmed afterwards.
        /// </summary>
        private string licenseKey = null;
        private string licenseTypeLocalized = null;

        public AddLicenseKeyViewModel(System.Collections.Generic.List<Version> shellVersions, System.Collections.Generic.List<string> allLicenses)
        {
            this.ShellVersions = shellVersions;
            this.AllLicenses = allLicenses;
            // Gives the label the localized NoMatch text before any key is validated. Resource
            // keys are built as "LicenseInfoEnum_" plus the enum name.
            this.LicenseTypeLocalized = VisuNetCC.Properties.Enums.ResourceManager.GetString(string.Format("LicenseInfoEnum_{0}", VisuNetServiceContracts.LicenseInfoEnum.NoMatch));
        }

        public string LicenseKey
        {
            get
            {
                return this.licenseKey;
            }
            set
            {
                // Trimming before storage keeps surrounding whitespace out of normalization and
                // the duplicate lookup. SetProperty raises a change notification only when the
                // trimmed value differs.
                this.SetProperty(ref this.licenseKey, value.Trim(), nameof(this.LicenseKey));
            }
        }

        public string LicenseTypeLocalized
        {
            get
            {
                return this.licenseTypeLocalized;
            }
            set
            {
                // The null-conditional trim lets a failed resource lookup store null instead of
                // throwing. The indexer then replaces blank labels with "Invalid".
                this.SetProperty(ref this.licenseTypeLocalized, value?.Trim(), nameof(this.LicenseTypeLocalized));
            }
        }

        public System.Collections.Generic.List<Version> ShellVersions { get; }

        /// <summary>
        /// Compared against the normalized key, so entries must match the form NormalizeLicenseKey
        /// returns.
        /// </summary>
        public System.Collections.Generic.List<string> AllLicenses { get; set; }

        /// <summary>
        /// No object-level error is reported; validity is given only per property through the
        /// indexer.
        /// </summary>
        public string Error => null;

        /// <summary>
        /// Returns an error for a specific field, if data in the field is invalid.
        /// Else - null.
        /// </summary>
        /// <param name="columnName">Name of a field</param>
        public string this[string columnName]
        {
            get
            {
                VisuNetCC.Infrastructure.Log.Debug(this, "Validate " + columnName);
                string result = null;

                // Only LicenseKey is validated. Any other column name returns null and is recorded
                // as valid.
                if (columnName == nameof(this.LicenseKey))
                {
                    // For a blank key, both the label and the message become the NoMatch text, or
                    // "Invalid" when that resource is missing.
                    if (string.IsNullOrWhiteSpace(this.LicenseKey) == true)
                    {
                        var errorCategory = VisuNetServiceContracts.LicenseInfoEnum.NoMatch;
                        LicenseTypeLocalized = VisuNetCC.Properties.Enums.ResourceManager.GetString($"LicenseInfoEnum_{errorCategory}");
                        if (string.IsNullOrWhiteSpace(this.LicenseTypeLocalized))
                        {
                            this.LicenseTypeLocalized = "Invalid";
                        }

                        result = VisuNetCC.Properties.Enums.ResourceManager.GetString("LicenseInfoEnum_" + errorCategory.ToString());
                        if (string.IsNullOrWhiteSpace(result))
                        {
                            result = "Invalid";
                        }
                    }
                    else
                    {
                        // The normalized form is used both for the service lookup and for the
                        // duplicate check below.
                        string licenseKeyHex = VisuNetCC.Infrastructure.Helper.LicenseHelper.NormalizeLicenseKey(this.LicenseKey);
                        var licenseCategory = VisuNetServiceContracts.LicenseInfoEnum.NoMatch;
                        // Versions are tried in order. An ExtensionApp category keeps a message
                        // and moves on to the next version; any other category clears the message
                        // and stops the loop. For example, with v1 giving ExtensionApp and v2
                        // giving DebugCanConnect, the message is null after v2 unless the Info
                        // test sets it. With an empty list the category stays NoMatch, the message
                        // stays null and the label is unchanged.
                        foreach (var version in this.ShellVersions)
                        {
                            licenseCategory = VisuNetCC4.Shared.Services.LicenseInformationService.GetLicenseInformation(licenseKeyHex, version);
                            this.LicenseTypeLocalized = VisuNetCC.Properties.Enums.ResourceManager.GetString($"LicenseInfoEnum_{licenseCategory}");
                            if (string.IsNullOrWhiteSpace(this.LicenseTypeLocalized))
                            {
                                this.LicenseTypeLocalized = "Invalid";
                            }

                            if (licenseCategory == VisuNetServiceContracts.LicenseInfoEnum.ExtensionApp)
                            {
                                // Comes from the Strings resources with an "Enums" prefix, without
                                // the "Invalid" fallback used elsewhere.
                                result = VisuNetCC.Properties.Strings.ResourceManager.GetString("Enums" + licenseCategory.ToString());
                            }
                            else
                            {
                                result = null;
                                break;
                            }
                        }

                        // Flag test: when masking the final category with Info does not give
                        // NoError, the message becomes the localized category text, replacing a
                        // null left by the loop.
                        if ((licenseCategory & VisuNetServiceContracts.LicenseInfoEnum.Info) != VisuNetServiceContracts.LicenseInfoEnum.NoError)
                        {
                            result = VisuNetCC.Properties.Enums.ResourceManager.GetString($"LicenseInfoEnum_{licenseCategory}");
                            if (string.IsNullOrWhiteSpace(result))
                            {
                                result = "Invalid";
                            }
                        }

                        // A key already present is reported as AlreadyExist, replacing any earlier
                        // message. Keys whose category is one of the four Debug categories are
                        // exempt and may be added again.
                        if (this.AllLicenses.Contains(licenseKeyHex)
                            && licenseCategory != VisuNetServiceContracts.LicenseInfoEnum.DebugCanConnect
                            && licenseCategory != VisuNetServiceContracts.LicenseInfoEnum.DebugCommonLicense
                            && licenseCategory != VisuNetServiceContracts.LicenseInfoEnum.DebugEvaluationLicense
                            && licenseCategory != VisuNetServiceContracts.LicenseInfoEnum.DebugExtensionApp)
                        {
                            licenseCategory = VisuNetServiceContracts.LicenseInfoEnum.AlreadyExist;
                            LicenseTypeLocalized = VisuNetCC.Properties.Enums.ResourceManager.GetString($"LicenseInfoEnum_{licenseCategory}");
                            if (string.IsNullOrWhiteSpace(this.LicenseTypeLocalized))
                            {
                                this.LicenseTypeLocalized = "Invalid";
                            }

                            result = VisuNetCC.Properties.Enums.ResourceManager.GetString("LicenseInfoEnum_" + licenseCategory.ToString());
                            if (string.IsNullOrWhiteSpace(result))
                            {
                                result = "Invalid";
                            }
                        }
                    }
                }

                // The indexer assignment adds or overwrites the entry, so the dictionary holds the
                // latest validation outcome for each column.
                this.isInvalid[columnName] = !(result == null);
                return result;
            }
        }

        /// <summary>
        /// Validation status of each validated property (for IDataErrorInfo supporting):
        /// true if the property is invalid, else false.
        /// </summary>
        protected readonly System.Collections.Generic.Dictionary<string, bool> isInvalid = new Dictionary<string, bool>();
    }

}
