/*
 * Backs the credential wizard step where a new password is typed twice for a number of selected
 * devices. The constructor fills Description with the device count and PasswordPolicy with the
 * policy text from the injected validator. Each real change to Password1 or Password2 raises a
 * change notice for IsPasswordValid, so a bound view re-reads it. That getter runs the check and,
 * as a side effect, writes the resulting message into PasswordErrorText, so the error text only
 * updates when something reads IsPasswordValid.
 */
using DevExpress.Mvvm;
using VisuNetCC.Infrastructure.Helper.PasswordValidator;
using VisuNetCC.Properties;

namespace VisuNetCC.Dialogs
{
    public class CredentialWizardChangePasswordViewModel : ViewModelBase
    {
        private readonly PasswordValidatorBase passwordValidator;
        private string password1 = string.Empty;
        private string password2 = string.Empty;
        private string description;
        private string passwordErrorText;
        private string passwordPolicy;

        public CredentialWizardChangePasswordViewModel(int countOfSelectedDevices,
            PasswordValidatorBase passwordValidator)
        {
            this.passwordValidator = passwordValidator;
            Description = string.Format(Strings.CredentialWizardChangePasswordViewModel_Description,
                                        countOfSelectedDevices);
            PasswordPolicy = string.Format(Strings.CredentialWizardChangePasswordViewModel_PasswordPolicy0,
                                           this.passwordValidator.PasswordPolicy);
        }

        public string Description
        {
            get { return description; }
            set { SetProperty(ref description, value, nameof(Description)); }
        }

        public string PasswordPolicy
        {
            get { return passwordPolicy; }
            set { SetProperty(ref passwordPolicy, value, nameof(PasswordPolicy)); }
        }

        public string Password1
        {
            get { return password1; }
            set
            {
                // The equality check stops IsPasswordValid from being raised when the view writes
                // back the same text; SetProperty would skip its own notice for an unchanged
                // value, but not the extra one below.
                if (value != password1)
                {
                    SetProperty(ref password1, value, nameof(Password1));
                    RaisePropertiesChanged(nameof(IsPasswordValid));
                }
            }
        }

        public string Password2
        {
            get { return password2; }
            set
            {
                if (value != password2)
                {
                    SetProperty(ref password2, value, nameof(Password2));
                    RaisePropertiesChanged(nameof(IsPasswordValid));
                }
            }
        }

        public bool IsPasswordValid
        {
            get
            {
                var error = CheckIfPasswordsAreValid();
                // Clearing with an empty string rather than null lets a bound error label show
                // nothing once both entries pass.
                if (error == null) { PasswordErrorText = string.Empty; return true; }

                PasswordErrorText = error;
                return false;
            }
        }

        public string PasswordErrorText
        {
            get { return passwordErrorText; }
            set { SetProperty(ref passwordErrorText, value, nameof(PasswordErrorText)); }
        }

        /// <summary>
        /// Returns the first error found, or null when all checks pass; a null result from the
        /// validator counts as no error. Password1's message wins over Password2's, and a mismatch
        /// is reported only when both pass on their own. For example, "abc" and "abd" that both
        /// meet the policy yield the do-not-match text. string.Equals compares ordinally, so
        /// entries that differ only in case also count as a mismatch.
        /// </summary>
        private string CheckIfPasswordsAreValid()
        {
            var password1Error = passwordValidator.Validate(Password1);
            var password2Error = passwordValidator.Validate(Password2);

            if (password1Error != null) return password1Error;
            if (password2Error != null) return password2Error;

            if (!string.Equals(Password1, Password2)) return Strings.CheckIfPasswordsAreValid_PasswordsDoNotMatch;
            return null;
        }
    }
}
