/*
 * Holds the introductory texts for the credential wizard: two fixed descriptions read from the
 * resource strings and a password policy text supplied by the caller, all exposed as
 * change-notifying properties for binding.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using VisuNetCC.Properties;

namespace VisuNetCC.Dialogs
{
    public class CredentialWizardInfoViewModel : ViewModelBase
    {
        private string passwordPolicy;
        private string description01;
        private string description02;

        public CredentialWizardInfoViewModel(string passwordPolicy)
        {
            Description01 = Strings.CredentialWizardInfoViewModel_Description01;
            Description02 = Strings.CredentialWizardInfoViewModel_Description02;
            // The policy text is shown exactly as passed in; unlike the change-password step, it
            // is not wrapped in a format string here.
            PasswordPolicy = passwordPolicy;
        }

        public string Description01
        {
            get { return description01; }
            set { SetProperty(ref description01, value, nameof(Description01)); }
        }

        public string Description02
        {
            get { return description02; }
            set { SetProperty(ref description02, value, nameof(Description02)); }
        }

        public string PasswordPolicy
        {
            get { return passwordPolicy; }
            set { SetProperty(ref passwordPolicy, value, () => PasswordPolicy); }
        }
    }
}
