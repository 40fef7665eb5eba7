/*
 * Feeds factory-reset passwords into the shared credential list page. It files its changes under
 * the ChangeFactoryReset storage key and validates entries with FactoryResetPasswordValidator. The
 * info panel states that validator's policy and adds a factory-reset description. Back, Next and
 * Cancel are all enabled.
 */
using System;
using System.Collections.Generic;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure.Helper.PasswordValidator;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Credential.Models;
using VisuNetCC.Wizards.General.Models;

namespace VisuNetCC.Wizards.Credential.Pages
{
    public class ChangeFactoryResetPageViewModel : CredentialManagerListPageBaseViewModel<CredentialItem>
    {
        protected override CredentialStorageKeyEnum ItemChangesListKey { get; } = CredentialStorageKeyEnum.ChangeFactoryReset;
        /// <summary>
        /// Factory-reset passwords are checked by their own validator, whose PasswordPolicy also
        /// fills the info text below.
        /// </summary>
        protected override PasswordValidatorBase PasswordValidator { get; set; } = new FactoryResetPasswordValidator();

        public ChangeFactoryResetPageViewModel()
        {
            ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        protected override List<CredentialItem> GetPageSpecificCredentialItems()
        {
            // Items for this page come only from the factory-reset password source.
            return CredentialItemProvider.GetFactoryResetPasswords();
        }

        protected override CredentialWizardInfoViewModel GetInfoViewModel()
        {
            return new CredentialWizardInfoViewModel(String.Format(Strings.CredentialManagerListPageBaseViewModel_GetInfoViewModel_PasswordPolicy, PasswordValidator.PasswordPolicy))
            {
                Description02 = Strings.ChangeFactoryResetPageViewModel_GetInfoViewModel_Description02
            };
        }
    }
}
