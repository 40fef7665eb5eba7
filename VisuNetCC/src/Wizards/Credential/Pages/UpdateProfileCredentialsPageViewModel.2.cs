/*
 * Feeds the profile credentials page of the credential wizard. The base list page gets profile
 * items from CredentialItemProvider, the key for storing changes in the wizard model, a rule for
 * matching items, and info text that shows the password policy.
 */
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Dialogs;
using System.Collections.Generic;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Credential.Models;

namespace VisuNetCC.Wizards.Credential.Pages;

public class UpdateProfileCredentialsPageViewModel : CredentialManagerListPageBaseViewModel<ProfileCredentialItem>
{
    public UpdateProfileCredentialsPageViewModel()
    {
        ShowBackButton = true;
        ShowNextButton = true;
        ShowCancelButton = true;
    }

    /// <summary>
    /// Changes made on this page are stored under UpdateProfileCredentials in
    /// CredentialWizardModel.ItemChangesList.
    /// </summary>
    protected override CredentialStorageKeyEnum ItemChangesListKey { get; } = CredentialStorageKeyEnum.UpdateProfileCredentials;

    protected override List<ProfileCredentialItem> GetPageSpecificCredentialItems()
    {
        return CredentialItemProvider.GetProfileCredentials();
    }

    /// <summary>
    /// Same rule as the user name pages with ProfileName added: user and profile names must both be
    /// equal, plus DeviceId, or DeviceName when either id is 0. For example, ids 4 and 4 with the
    /// same user but profiles X and Y do not match.
    /// </summary>
    protected override bool IsCredentialItemTheSame(ProfileCredentialItem expected, ProfileCredentialItem actual)
    {
        if (expected.DeviceId == 0 || actual.DeviceId == 0)
        {
            // Offline device added. So we need to check the device name as well
            if (expected.DeviceName == actual.DeviceName &&
                expected.UserName == actual.UserName &&
                expected.ProfileName == actual.ProfileName)
            {
                return true;
            }
        }
        else if (expected.DeviceId == actual.DeviceId &&
            expected.UserName == actual.UserName &&
            expected.ProfileName == actual.ProfileName)
        {
            return true;
        }
        return false;
    }

    protected override CredentialWizardInfoViewModel GetInfoViewModel()
    {
        // The password policy is formatted into the shared list-page format string; only
        // Description02 is specific to this page.
        return new CredentialWizardInfoViewModel(string.Format(Strings.CredentialManagerListPageBaseViewModel_GetInfoViewModel_PasswordPolicy, PasswordValidator.PasswordPolicy))
        {
            Description02 = Strings.UpdateProfileCredentialsPageViewModel_GetInfoViewModel_Description02
        };
    }
}
