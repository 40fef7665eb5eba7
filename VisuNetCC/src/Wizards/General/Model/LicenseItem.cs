/*
 * Holds one device's license entry and validates its key. ValidateLicenseItem asks
 * LicenseInformationService about the key for the device's shell version, checks the result
 * against RequiredLicense, counts matching keys in the supplied list and publishes the outcome
 * through ValidationError and ValidationErrorMessage. Those two properties and LicenseKey raise
 * change notifications through SetProperty so bound views update; the other plain properties do
 * not.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VisuNetCC4.Shared.Services;
using VisuNetServiceContracts;

namespace VisuNetCC.Wizards.General.Model
{
    public class LicenseItem : DevExpress.Mvvm.BindableBase
    {
        private string licenseKey = string.Empty;
        private string validationErrorMessage = string.Empty;
        private LicenseError validationError = LicenseError.NoError;

        public string SerialNumber { get; set; }
        public string DeviceName { get; set; }
        public string ShellVersion { get; set; }
        public string LicenseKey
        {
            get => this.licenseKey;
            set => SetProperty(ref this.licenseKey, value);
        }
        public LicenseInfoEnum RequiredLicense { get; set; }

        /// <summary>
        /// Looks up the resource entry named LicenseInfoEnum_ plus the enum name; when that entry
        /// is missing or empty, the raw enum name is shown instead.
        /// </summary>
        public string RequiredLicenseHumanReadable
        {
            get
            {
                var enumMessage = Properties.Enums.ResourceManager.GetString("LicenseInfoEnum_" + RequiredLicense.ToString());
                return String.IsNullOrEmpty(enumMessage) ? RequiredLicense.ToString() : enumMessage;
            }
        }

        public LicenseError ValidationError
        {
            get => validationError;
            set => SetProperty(ref this.validationError, value);
        }

        public string ValidationErrorMessage
        {
            get => this.validationErrorMessage;
            set => SetProperty(ref this.validationErrorMessage, value);
        }

        /// <summary>
        /// The outcome follows a precedence: any error gives InvalidKey, otherwise a duplicate
        /// gives DuplicatedKey unless the key is flagged as deactivated, otherwise NoError. Because
        /// the count includes this item when it is in allLicenses, a key is duplicated only when
        /// some other entry also matches.
        /// </summary>
        public void ValidateLicenseItem(System.Collections.Generic.IList<LicenseItem> allLicenses)
        {
            bool isDuplicate = false;
            bool isError = false;
            bool isDeactivated = false;
            string errorMessage = string.Empty;
            if (!String.IsNullOrEmpty(this.LicenseKey))
            {
                // new System.Version throws if ShellVersion is null or not a valid version string,
                // and that exception is not caught here.
                var licInfo = LicenseInformationService.GetLicenseInformation(this.LicenseKey, new System.Version(this.ShellVersion));

                // Any bit set in the low byte of the result is treated as an error, and the
                // message is read from the resource entry for that value.
                if (((int)licInfo & 255) != 0)
                {
                    isError = true;
                    errorMessage = Properties.Enums.ResourceManager.GetString("LicenseInfoEnum_" + licInfo.ToString());
                }
                else
                {
                    isDeactivated = licInfo.HasFlag((LicenseInfoEnum)32768);

                    // Only the first matching flag in this chain applies and replaces licInfo with
                    // a fixed value before the RequiredLicense check; the deactivation flag was
                    // already read from the unreplaced value.
                    if (licInfo.HasFlag((LicenseInfoEnum)1024))
                    {
                        licInfo = (LicenseInfoEnum)3328;
                    }
                    else if (licInfo.HasFlag((LicenseInfoEnum)4096))
                    {
                        licInfo = (LicenseInfoEnum)6400;
                    }
                    else if (licInfo.HasFlag((LicenseInfoEnum)512))
                    {
                        licInfo = (LicenseInfoEnum)2816;
                    }

                    // HasFlag needs every bit of RequiredLicense to be set in licInfo, so a
                    // RequiredLicense of zero always passes.
                    if (!licInfo.HasFlag(this.RequiredLicense))
                    {
                        isError = true;
                        errorMessage = string.Format(Properties.Strings.Wizard_LicenseMismatch_ValidationError,
                            Properties.Enums.ResourceManager.GetString("LicenseInfoEnum_" + licInfo.ToString()),
                            Properties.Enums.ResourceManager.GetString("LicenseInfoEnum_" + this.RequiredLicense.ToString()));
                    }

                    int hitCounter = 0;
                    foreach (var item in allLicenses)
                    {
                        if (!string.IsNullOrEmpty(item.LicenseKey) && !string.IsNullOrEmpty(this.LicenseKey))
                        {
                            // Dashes are stripped and case is ignored, so for example "ab-cd" and
                            // "ABCD" count as the same key.
                            string needleItem = item.LicenseKey.Replace("-", "");
                            string needleValidationKey = this.LicenseKey.Replace("-", "");

                            if (string.Equals(needleItem, needleValidationKey, StringComparison.OrdinalIgnoreCase))
                                hitCounter++;
                        }
                    }

                    isDuplicate = hitCounter > 1;
                }
            }
            else
            {
                isError = true;
                errorMessage = "License Key is empty";
            }

            // Set the validation result
            if (isError)
            {
                this.ValidationError = LicenseError.InvalidKey;
                this.ValidationErrorMessage = errorMessage;
            }
            else if (isDuplicate && !isDeactivated)
            {
                this.ValidationError = LicenseError.DuplicatedKey;
                this.ValidationErrorMessage = "Duplicated License Key";
            }
            else
            {
                this.ValidationError = LicenseError.NoError;
                this.ValidationErrorMessage = "Valid License";
            }
        }
    }
}
