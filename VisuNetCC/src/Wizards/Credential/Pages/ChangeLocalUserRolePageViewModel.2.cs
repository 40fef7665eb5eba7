/*
 * View model for the wizard page that changes local user roles, listing items the provider returns
 * synchronously under the ChangeLocalUserRole storage key. It does not override PasswordValidator,
 * so the policy text in its info panel comes from the base page's validator.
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
    public class ChangeLocalUserRolePageViewModel : CredentialManagerListPageBaseViewModel<UserNameCredentialItem>
    {
        protected override CredentialStorageKeyEnum ItemChangesListKey { get; } = CredentialStorageKeyEnum.ChangeLocalUserRole;

        public ChangeLocalUserRolePageViewModel()
        {
            ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        protected override List<UserNameCredentialItem> GetPageSpecificCredentialItems()
        {
            // Fetched directly from the provider each time, with no cache kept on this page.
            return CredentialItemProvider.GetLocalUserRoles();
        }

        protected override bool IsCredentialItemTheSame(UserNameCredentialItem expected, UserNameCredentialItem actual)
        {
            // Items are matched by DeviceId and user name, but when either DeviceId is 0 the
            // device name replaces the ID; two items with DeviceId 0 and the same name and user
            // count as the same.
            if (expected.DeviceId == 0 || actual.DeviceId == 0)
            {
                if (expected.DeviceName == actual.DeviceName
                    && expected.UserName == actual.UserName)
                {
                    return true;
                }
            }
            else
            {
                if (expected.DeviceId == actual.DeviceId
                    && expected.UserName == actual.UserName)
                {
                    return true;
                }
            }

            return false;
        }

        protected override CredentialWizardInfoViewModel GetInfoViewModel()
        {
            // The base policy string is formatted with the validator's policy text, and the
            // page-specific second description is added.
            CredentialWizardInfoViewModel viewModel = new CredentialWizardInfoViewModel(string.Format(Strings.CredentialManagerListPageBaseViewModel_GetInfoViewModel_PasswordPolicy, PasswordValidator.PasswordPolicy))
            {
                Description02 = Strings.ChangeLocalUserRolePageViewModel_GetInfoViewModel_Description02
            };

            return viewModel;
        }
    }
}
