/*
 * Holds the texts for the credential wizard's info dialog: two fixed localized descriptions read
 * from resources, and a password policy text passed in by the caller. The constructor assigns all
 * three through the property setters, so each change goes through SetProperty for the bound view.
 */
namespace VisuNetCC.Dialogs
{
    using DevExpress.Mvvm;
    using Properties;

    /// <summary>
    /// The generic info dialog view model.
    /// </summary>
    /// <seealso cref="ViewModelBase" />
    public class CredentialWizardInfoViewModel : ViewModelBase
    {
        private string passwordPolicy;
        private string description01;
        private string description02;

        /// <summary>
        /// Initializes a new instance of the <see cref="CredentialWizardInfoViewModel" /> class.
        /// </summary>
        public CredentialWizardInfoViewModel(string passwordPolicy)
        {
            Description01 = Strings.CredentialWizardInfoViewModel_Description01;
            Description02 = Strings.CredentialWizardInfoViewModel_Description02;
            // Stored as given, with no formatting or null check. The change-password view models,
            // by contrast, wrap the validator's policy in a resource format string.
            PasswordPolicy = passwordPolicy;
        }

        public string Description01
        {
            get
            {
                return description01;
            }
            set
            {
                SetProperty(ref description01, value, nameof(Description01));
            }
        }

        public string Description02
        {
            get
            {
                return description02;
            }
            set
            {
                SetProperty(ref description02, value, nameof(Description02));
            }
        }

        public string PasswordPolicy
        {
            get
            {
                return passwordPolicy;
            }
            set
            {
                SetProperty(ref passwordPolicy, value, nameof(PasswordPolicy));
            }
        }
    }
}
