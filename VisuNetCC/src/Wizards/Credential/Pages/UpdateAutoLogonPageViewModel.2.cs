/*
 * Feeds the auto-logon page of the credential wizard. The base list page gets the items from
 * CredentialItemProvider, the key for storing changes in the wizard model, a rule for matching
 * items, and info text that shows the password policy.
 */
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Dialogs;
using System.Collections.Generic;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Credential.Models;

namespace VisuNetCC.Wizards.Credential.Pages;

public class UpdateAutoLogonPageViewModel : CredentialManagerListPageBaseViewModel<UserNameCredentialItem>
{
    public UpdateAutoLogonPageViewModel()
    {
        ShowBackButton = true;
        ShowNextButton = true;
        ShowCancelButton = true;
    }

    /// <summary>
    /// Changes made on this page are stored under UpdateAutoLogon in
    /// CredentialWizardModel.ItemChangesList.
    /// </summary>
    protected override CredentialStorageKeyEnum ItemChangesListKey { get; } = CredentialStorageKeyEnum.UpdateAutoLogon;

    protected override List<UserNameCredentialItem> GetPageSpecificCredentialItems()
    {
        return CredentialItemProvider.GetAutoLogonCredentials();
    }

    /// <summary>
    /// Items match when user names are equal and they belong to the same device. If either DeviceId
    /// is 0 the device names are compared instead. For example, ids 0 and 7 with names A and A and
    /// the same user match, while ids 5 and 7 never match.
    /// </summary>
    protected override bool IsCredentialItemTheSame(UserNameCredentialItem expected, UserNameCredentialItem actual)
    {
        if (expected.DeviceId == 0 || actual.DeviceId == 0)
        {
            // Offline device added. So we need to check the device name as well
            if (expected.DeviceName == actual.DeviceName && expected.UserName == actual.UserName)
            {
                return true;
            }
        }
        else if (expected.DeviceId == actual.DeviceId && expected.UserName == actual.UserName)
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
            Description02 = Strings.UpdateAutoLogonPageViewModel_GetInfoViewModel_Description02
        };
    }
}
