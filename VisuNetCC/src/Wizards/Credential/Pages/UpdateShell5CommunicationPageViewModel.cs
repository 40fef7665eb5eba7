/*
 * Supplies the Shell5 communication page of the credential wizard. It keys its edits by
 * UpdateShell5Communication, takes its items from
 * CredentialItemProvider.GetRMShell5CommunicationCredentials, and treats two items as the same
 * login by device and user name. Its info panel combines the password policy with a
 * Shell5-specific description.
 */
using System.Collections.Generic;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Dialogs;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Credential.Models;

namespace VisuNetCC.Wizards.Credential.Pages
{
    public class UpdateShell5CommunicationPageViewModel : CredentialManagerListPageBaseViewModel<UserNameCredentialItem>
    {
        protected override CredentialStorageKeyEnum ItemChangesListKey { get; } = CredentialStorageKeyEnum.UpdateShell5Communication;

        #region Constructors

        public UpdateShell5CommunicationPageViewModel()
        {
            ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;
        }
        #endregion

        #region Methods

        protected override List<UserNameCredentialItem> GetPageSpecificCredentialItems()
        {
            return CredentialItemProvider.GetRMShell5CommunicationCredentials();
        }

        protected override bool IsCredentialItemTheSame(UserNameCredentialItem expected, UserNameCredentialItem actual)
        {
            // A DeviceId of 0 on either item means the device is matched by DeviceName; otherwise
            // ids are compared. UserName must always be equal. Example: id 4 and id 0 on device
            // PC2 with user svc match, while id 4 and id 9 do not, even with equal names.
            if (expected.DeviceId == 0 || actual.DeviceId == 0)
            {
                if (expected.DeviceName == actual.DeviceName && expected.UserName == actual.UserName)
                    return true;
            }
            else
            {
                if (expected.DeviceId == actual.DeviceId && expected.UserName == actual.UserName)
                    return true;
            }

            return false;
        }

        protected override CredentialWizardInfoViewModel GetInfoViewModel()
        {
            // The shared format string receives PasswordValidator.PasswordPolicy, and
            // Description02 is the only field set beyond the constructor argument.
            var info = new CredentialWizardInfoViewModel(string.Format(Strings.CredentialManagerListPageBaseViewModel_GetInfoViewModel_PasswordPolicy, PasswordValidator.PasswordPolicy))
            {
                Description02 = Strings.UpdateShell5CommunicationPageViewModel_GetInfoViewModel_Description02,
            };
            return info;
        }

        #endregion
    }
}
