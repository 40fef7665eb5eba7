/*
 * View model for the wizard page that changes the smart screen saver PIN, listing the provider's
 * items under the ChangeSmartScreenSaver key. It does not override the item matching, so the base
 * page's comparison applies.
 */
using VisuNetCC.Dialogs;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Infrastructure.Helper.PasswordValidator;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Credential.Models;
using System.Collections.Generic;
using VisuNetCC.Models;

namespace VisuNetCC.Wizards.Credential.Pages
{
    public class ChangeSmartScreenSaverPageViewModel : CredentialManagerListPageBaseViewModel<CredentialItem>
    {
        protected override CredentialStorageKeyEnum ItemChangesListKey { get; } = CredentialStorageKeyEnum.ChangeSmartScreenSaver;
        /// <summary>
        /// Replaces the default validator, so both the checks and the policy text in
        /// GetInfoViewModel use the screen saver rules.
        /// </summary>
        protected override PasswordValidatorBase PasswordValidator { get; set; } = new SmartScreenSaverPasswordValidator();

        public ChangeSmartScreenSaverPageViewModel()
        {
            ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        protected override List<CredentialItem> GetPageSpecificCredentialItems()
        {
            return CredentialItemProvider.GetSmartScreenSaverPin();
        }

        protected override CredentialWizardInfoViewModel GetInfoViewModel()
        {
            // Since PasswordValidator is overridden above, the policy text shown here is the
            // screen saver one.
            CredentialWizardInfoViewModel viewModel = new CredentialWizardInfoViewModel(string.Format(Strings.CredentialManagerListPageBaseViewModel_GetInfoViewModel_PasswordPolicy, PasswordValidator.PasswordPolicy))
            {
                Description02 = Strings.ChangeSmartScreenSaverPageViewModel_GetInfoViewModel_Description02
            };

            return viewModel;
        }
    }
}
