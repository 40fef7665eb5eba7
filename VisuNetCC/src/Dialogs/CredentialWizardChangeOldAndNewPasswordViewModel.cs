namespace VisuNetCC.Dialogs
{
    using DevExpress.Mvvm;
    using Infrastructure.Helper.PasswordValidator;
    using Properties;

    /// <summary>
    /// The change password dialog view model.
    /// </summary>
    public class CredentialWizardChangeOldAndNewPasswordViewModel : ViewModelBase
    {
        private string description;
        private string passwordErrorText;
        private readonly PasswordValidatorBase passwordValidator;
        private string passwordPolicy;
        /// <summary>
        /// Both new passwords start empty rather than null, so the first IsPasswordValid read
        /// validates empty strings.
        /// </summary>
        private string password1 = string.Empty;
        private string password2 = string.Empty;
        private string oldPassword1;
        private string oldPasswordErrorText;

        /// <summary>
        /// Initializes a new instance of the <see cref="CredentialWizardChangeOldAndNewPasswordViewModel"/>
        /// class.
        /// </summary>
        /// <param name="countOfSelectedDevices">The count of selected devices.</param>
        /// <param name="passwordValidator">The password validator.</param>
        public CredentialWizardChangeOldAndNewPasswordViewModel(int countOfSelectedDevices,
            PasswordValidatorBase passwordValidator)
        {
            this.passwordValidator = passwordValidator;
            // The device count fills the resource format string, so 3 selected devices puts 3 into
            // its placeholder.
            Description = string.Format(Strings.CredentialWizardChangePasswordViewModel_Description, countOfSelectedDevices);
            // The policy text is read from the validator once, here, so later policy changes are
            // not shown.
            PasswordPolicy = string.Format(Strings.CredentialWizardChangePasswordViewModel_PasswordPolicy0, this.passwordValidator.PasswordPolicy);
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            get => description;
            set => SetProperty(ref description, value, nameof(Description));
        }

        public string PasswordPolicy
        {
            get => passwordPolicy;
            set => SetProperty(ref passwordPolicy, value, nameof(PasswordPolicy));
        }

        /// <summary>
        /// Gets or sets the password1.
        /// </summary>
        /// <value>
        /// The password1.
        /// </value>
        public string Password1
        {
            get => password1;
            set
            {
                // The guard makes an unchanged value skip both the store and the IsPasswordValid
                // notification, so no needless re-validation runs.
                if (value != password1)
                {
                    SetProperty(ref password1, value, nameof(Password1));
                    // IsPasswordValid has no backing field, so bindings must be told to re-read
                    // it; that read also refreshes PasswordErrorText.
                    RaisePropertiesChanged(nameof(IsPasswordValid));
                }
            }
        }

        /// <summary>
        /// Gets or sets the password2.
        /// </summary>
        /// <value>
        /// The password2.
        /// </value>
        public string Password2
        {
            get => password2;
            set
            {
                if (value != password2)
                {
                    SetProperty(ref password2, value, nameof(Password2));
                    RaisePropertiesChanged(nameof(IsPasswordValid));
                }
            }
        }

        /// <summary>
        /// Gets or sets the old password1.
        /// </summary>
        /// <value>
        /// The old password1.
        /// </value>
        public string OldPassword1
        {
            get => oldPassword1;
            set
            {
                if (value != oldPassword1)
                {
                    // Changing the old password raises no IsPasswordValid notification, because it
                    // takes no part in that check.
                    SetProperty(ref oldPassword1, value, nameof(OldPassword1));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether both passwords are valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the passwords are valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsPasswordValid
        {
            get
            {
                // Reading this property rewrites PasswordErrorText each time, so the error text
                // changes only when something reads IsPasswordValid.
                var error = CheckIfPasswordsAreValid();
                if (error == null)
                {
                    PasswordErrorText = string.Empty;
                    return true;
                }
                PasswordErrorText = error;
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the password error text.
        /// </summary>
        /// <value>
        /// The password error text.
        /// </value>
        public string PasswordErrorText
        {
            get => passwordErrorText;
            set => SetProperty(ref passwordErrorText, value, nameof(PasswordErrorText));
        }

        /// <summary>
        /// Gets or sets the old password error text.
        /// </summary>
        /// <value>
        /// The old password error text.
        /// </value>
        public string OldPasswordErrorText
        {
            get => oldPasswordErrorText;
            set => SetProperty(ref oldPasswordErrorText, value, nameof(OldPasswordErrorText));
        }

        /// <summary>
        /// Checks if passwords are valid.
        /// </summary>
        /// <returns></returns>
        private string CheckIfPasswordsAreValid()
        {
            // Both passwords are validated up front, and the first failure wins: a Password1
            // policy error, then a Password2 policy error, then a mismatch.
            var firstPasswordValidationFailure = passwordValidator.Validate(Password1);
            var secondPasswordValidationFailure = passwordValidator.Validate(Password2);

            if (firstPasswordValidationFailure != null)
            {
                return firstPasswordValidationFailure;
            }

            if (secondPasswordValidationFailure != null)
            {
                return secondPasswordValidationFailure;
            }

            // This is an ordinal, case-sensitive comparison, so "Abc" and "abc" count as a
            // mismatch.
            if (!string.Equals(Password1, Password2))
            {
                return Strings.CheckIfPasswordsAreValid_PasswordsDoNotMatch;
            }

            // Null means "no error", which IsPasswordValid tests for; an empty string here would
            // count as a failure.
            return null;
        }
    }
}
