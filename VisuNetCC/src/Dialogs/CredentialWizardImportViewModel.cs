/*
 * Picks the help texts for a credential import dialog from the credential item type T it is built
 * for. The constructor compares T against three known item types and copies the matching pair of
 * localized required-fields and example strings into RequiredFields and Example. Any other T gets
 * the generic CredentialItem texts. The eight resource strings are read once per instance as field
 * initializers, before the constructor body runs.
 */
namespace VisuNetCC.Dialogs
{
    using DataTypes.CredentialItems;
    using DevExpress.Mvvm;
    using Properties;

    /// <summary>
    /// The credential import dialog view model.
    /// </summary>
    /// <typeparam name="T">The type of the credential item.</typeparam>
    /// <seealso cref="ViewModelBase" />
    public class CredentialWizardImportViewModel<T> : ViewModelBase
        where T : CredentialItem
    {
        private string requiredFields;
        private string example;

        private readonly string requiredFieldsCredentialItem =
            Strings.CredentialWizardImportViewModel_RequiredCredentialItem;

        private readonly string requiredFieldsUserNameCredentialItem =
            Strings.CredentialWizardImportViewModel_RequiredUserCredentialItem;

        private readonly string requiredFieldsOldPasswordCredentialItem =
            Strings.CredentialWizardImportViewModel_RequiredOldPasswordCredentialItem;

        private readonly string requiredFieldsProfileCredentialItem =
            Strings.CredentialWizardImportViewModel_RequiredProfileCredentialitem;

        private readonly string exampleCredentialItem = Strings.CredentialWizardImportViewModel_ExampleCredentialItem;

        private readonly string exampleUserNameCredentialItem =
            Strings.CredentialWizardImportViewModel_ExampleUserNameCredentialItem;

        private readonly string exampleOldPasswordCredentialItem =
            Strings.CredentialWizardImportViewModel_ExampleOldPasswordCredentialItem;

        private readonly string exampleProfileCredentialItem =
            Strings.CredentialWizardImportViewModel_ExampleProfileCredentialItem;

        public CredentialWizardImportViewModel()
        {
            // The checks use exact type equality, so a subclass of one of these item types does
            // not match its parent's branch and falls through to the generic else branch.
            if (typeof(T) == typeof(UserNameCredentialItem))
            {
                RequiredFields = requiredFieldsUserNameCredentialItem;
                Example = exampleUserNameCredentialItem;
            }
            else if (typeof(T) == typeof(OldPasswordAndUserNameCredentialItem))
            {
                RequiredFields = requiredFieldsOldPasswordCredentialItem;
                Example = exampleOldPasswordCredentialItem;
            }
            else if (typeof(T) == typeof(ProfileCredentialItem))
            {
                RequiredFields = requiredFieldsProfileCredentialItem;
                Example = exampleProfileCredentialItem;
            }
            else
            {
                // Reached for CredentialItem itself and for every other T, for example a subclass
                // of ProfileCredentialItem.
                RequiredFields = requiredFieldsCredentialItem;
                Example = exampleCredentialItem;
            }
        }

        /// <summary>
        /// Set only by the constructor in this class; SetProperty raises PropertyChanged only when
        /// the new value differs from the stored one.
        /// </summary>
        public string RequiredFields
        {
            get
            {
                return requiredFields;
            }
            set
            {
                SetProperty(ref requiredFields, value, nameof(RequiredFields));
            }
        }

        public string Example
        {
            get
            {
                return example;
            }
            set
            {
                SetProperty(ref example, value, nameof(Example));
            }
        }
    }
}
