namespace VisuNetCC.Dialogs
{
    using DevExpress.Mvvm;
    using Infrastructure.Helper.PasswordValidator;
    using Properties;

    /// <summary>
    ///     The change password dialog view model.
    /// </summary>
    public class CredentialWizardChangePasswordViewModel : ViewModelBase
    {
        private string description;
        private string passwordErrorText;
        private readonly PasswordValidatorBase passwordValidator;
        private string passwordPolicy;
        /// <summary>
        /// Starting empty rather than null means the validator and string.Equals never get null
        /// before the user types.
        /// </summary>
        private string password1 = string.Empty;
        private string password2 = string.Empty;

        /// <summary>
        ///     Initializes a new instance of the
        ///     <see cref="CredentialWizardChangePasswordViewModel" />
        ///     class.
        /// </summary>
        /// <param name="countOfSelectedDevices">The count of selected devices.</param>
        /// <param name="passwordValidator">The password validator.</param>
        public CredentialWizardChangePasswordViewModel(int countOfSelectedDevices,
            PasswordValidatorBase passwordValidator)
        {
            this.passwordValidator = passwordValidator;
            // The device count is formatted into the resource text, so a count of 5 appears as 5.
            Description = string.Format(Strings.CredentialWizardChangePasswordViewModel_Description, countOfSelectedDevices);
            // The policy text is formatted once at construction and is not refreshed afterwards.
            PasswordPolicy = string.Format(Strings.CredentialWizardChangePasswordViewModel_PasswordPolicy0, this.passwordValidator.PasswordPolicy);
        }

        /// <summary>
        ///     Gets or sets the description.
        /// </summary>
        /// <value>
        ///     The description.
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
        ///     Gets or sets the password1.
        /// </summary>
        /// <value>
        ///     The password1.
        /// </value>
        public string Password1
        {
            get => password1;
            set
            {
                // An unchanged value skips the store and the notification, so re-validation runs
                // only on real edits.
                if (value != password1)
                {
                    SetProperty(ref password1, value, nameof(Password1));
                    // IsPasswordValid is computed, so it is raised by name; the binding's re-read
                    // also updates PasswordErrorText.
                    RaisePropertiesChanged(nameof(IsPasswordValid));
                }
            }
        }

        /// <summary>
        ///     Gets or sets the password2.
        /// </summary>
        /// <value>
        ///     The password2.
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
        ///     Gets a value indicating whether both passwords are valid.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the passwords are valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsPasswordValid
        {
            get
            {
                // This getter sets PasswordErrorText as a side effect, keeping the error text in
                // step with the last validity read.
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
        ///     Gets or sets the password error text.
        /// </summary>
        /// <value>
        ///     The password error text.
        /// </value>
        public string PasswordErrorText
        {
            get => passwordErrorText;
            set => SetProperty(ref passwordErrorText, value, nameof(PasswordErrorText));
        }

        /// <summary>
        ///     Checks if passwords are valid.
        /// </summary>
        /// <returns></returns>
        private string CheckIfPasswordsAreValid()
        {
            // Password1's policy error is reported first, then Password2's; a mismatch shows only
            // when both pass the policy.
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

            // Ordinal comparison: the passwords must match exactly, including case.
            if (!string.Equals(Password1, Password2))
            {
                return Strings.CheckIfPasswordsAreValid_PasswordsDoNotMatch;
            }

            // Null signals success to IsPasswordValid.
            return null;
        }
    }
}
