/*
 * Feeds desktop-sharing passwords into the shared credential list page. The base class gets the
 * items from CredentialItemProvider, a DefaultPasswordValidator, and an info panel whose first
 * text embeds that validator's policy. Back, Next and Cancel are all enabled.
 */
using System.Collections.Generic;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Helper.PasswordValidator;
using VisuNetCC.Interfaces;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Credential.Models;
using VisuNetCC.Wizards.General.Models;

namespace VisuNetCC.Wizards.Credential.Pages
{
    public class ChangeDesktopSharingPageViewModel : CredentialManagerListPageBaseViewModel<CredentialItem>
    {
        protected override CredentialStorageKeyEnum ItemChangesListKey { get; }

        protected override PasswordValidatorBase PasswordValidator { get; set; } = new DefaultPasswordValidator();

        public ChangeDesktopSharingPageViewModel()
        {
            ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        protected override List<CredentialItem> GetPageSpecificCredentialItems()
        {
            // Items for this page come only from the desktop-sharing password source.
            return CredentialItemProvider.GetDesktopSharingPasswords();
        }

        protected override CredentialWizardInfoViewModel GetInfoViewModel()
        {
            // The policy text is read from PasswordValidator each time this is called, so
            // assigning a different validator changes the policy that is shown.
            return new CredentialWizardInfoViewModel(string.Format(Strings.CredentialManagerListPageBaseViewModel_GetInfoViewModel_PasswordPolicy, PasswordValidator.PasswordPolicy))
            {
                Description02 = Strings.ChangeDesktopSharingPageViewModel_GetInfoViewModel_Description02
            };
        }
    }
}
