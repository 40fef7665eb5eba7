/*
 * Chooses the hint texts shown on a credential import step from the credential item type T that
 * the wizard is opened for. The constructor compares typeof(T) with three known item types and
 * copies the matching required-fields and example strings from the resource table into the two
 * bindable properties. Any other T, including CredentialItem itself, gets the generic pair.
 */
using DevExpress.Mvvm;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Properties;

namespace VisuNetCC.Dialogs
{
    public class CredentialWizardImportViewModel<T> : ViewModelBase where T : CredentialItem
    {
        /// <summary>
        /// These resource strings are read once per instance, when the fields initialize, before
        /// the constructor body picks among them.
        /// </summary>
        private readonly string requiredFieldsCredentialItem = Strings.CredentialWizardImportViewModel_RequiredCredentialItem;
        private readonly string requiredFieldsUserNameCredentialItem = Strings.CredentialWizardImportViewModel_RequiredUserCredentialItem;
        private readonly string requiredFieldsOldPasswordCredentialItem = Strings.CredentialWizardImportViewModel_RequiredOldPasswordCredentialItem;
        private readonly string requiredFieldsProfileCredentialItem = Strings.CredentialWizardImportViewModel_RequiredProfileCredentialitem;
        private readonly string exampleCredentialItem = Strings.CredentialWizardImportViewModel_ExampleCredentialItem;
        private readonly string exampleUserNameCredentialItem = Strings.CredentialWizardImportViewModel_ExampleUserNameCredentialItem;
        private readonly string exampleOldPasswordCredentialItem = Strings.CredentialWizardImportViewModel_ExampleOldPasswordCredentialItem;
        private readonly string exampleProfileCredentialItem = Strings.CredentialWizardImportViewModel_ExampleProfileCredentialItem;

        private string requiredFields;
        private string example;
        public CredentialWizardImportViewModel()
        {
            // The comparison is exact: a subclass of UserNameCredentialItem does not match here
            // and falls through to the later checks or to the generic texts. The early returns
            // keep the fallback at the end from overwriting a match.
            if (typeof(T) == typeof(UserNameCredentialItem))
            {
                RequiredFields = requiredFieldsUserNameCredentialItem;
                Example = exampleUserNameCredentialItem;
                return;
            }

            if (typeof(T) == typeof(OldPasswordAndUserNameCredentialItem))
            {
                RequiredFields = requiredFieldsOldPasswordCredentialItem;
                Example = exampleOldPasswordCredentialItem;
                return;
            }

            if (typeof(T) == typeof(ProfileCredentialItem))
            {
                RequiredFields = requiredFieldsProfileCredentialItem;
                Example = exampleProfileCredentialItem;
                return;
            }

            RequiredFields = requiredFieldsCredentialItem;
            Example = exampleCredentialItem;
        }

        public string RequiredFields
        {
            get { return requiredFields; }
            // The expression overload of SetProperty takes the property name from the lambda; both
            // properties are set only in the constructor.
            set { SetProperty(ref requiredFields, value, () => RequiredFields); }
        }

        public string Example
        {
            get { return example; }
            set { SetProperty(ref example, value, () => Example); }
        }
    }
}
