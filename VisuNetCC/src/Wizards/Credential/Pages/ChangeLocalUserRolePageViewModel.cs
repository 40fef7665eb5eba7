/*
 * View model for the wizard page that changes local user roles. Its items use only a user name,
 * with no old password. It loads them synchronously from the provider when the base asks for page
 * items. It matches items the same way as the local user password page. Its info panel shows the
 * shared password policy text with a role-specific second description.
 */
using System.Collections.Generic;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Dialogs;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Credential.Models;

namespace VisuNetCC.Wizards.Credential.Pages;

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
        // A new list is requested from the provider on every call. Nothing is cached here.
        return CredentialItemProvider.GetLocalUserRoles();
    }

    /// <summary>
    /// Falls back to DeviceName plus UserName when either DeviceId is 0. Otherwise DeviceId plus
    /// UserName must both agree.
    /// </summary>
    protected override bool IsCredentialItemTheSame(UserNameCredentialItem expected, UserNameCredentialItem actual)
    {
        if (expected.DeviceId == 0 || actual.DeviceId == 0)
        {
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

    /// <summary>
    /// Note: Can be overwritten by derived classes to show a specific info message
    /// </summary>
    protected override CredentialWizardInfoViewModel GetInfoViewModel()
    {
        return new CredentialWizardInfoViewModel(string.Format(Strings.CredentialManagerListPageBaseViewModel_GetInfoViewModel_PasswordPolicy, PasswordValidator.PasswordPolicy))
        {
            Description02 = Strings.ChangeLocalUserRolePageViewModel_GetInfoViewModel_Description02
        };
    }
}
