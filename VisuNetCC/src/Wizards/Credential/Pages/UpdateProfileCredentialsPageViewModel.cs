/*
 * Supplies the profile-credentials page of the credential wizard on top of the shared list page
 * base. It stores its edits under UpdateProfileCredentials, loads profile credentials from
 * CredentialItemProvider, matches items by device, user and profile, and builds the info text
 * carrying the password policy.
 */
using System.Collections.Generic;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Dialogs;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Credential.Models;

namespace VisuNetCC.Wizards.Credential.Pages
{
    public class UpdateProfileCredentialsPageViewModel : CredentialManagerListPageBaseViewModel<ProfileCredentialItem>
    {
        protected override CredentialStorageKeyEnum ItemChangesListKey { get; } = CredentialStorageKeyEnum.UpdateProfileCredentials;

        #region Constructors

        public UpdateProfileCredentialsPageViewModel()
        {
            ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;
        }
        #endregion

        #region Methods

        protected override List<ProfileCredentialItem> GetPageSpecificCredentialItems()
        {
            return CredentialItemProvider.GetProfileCredentials();
        }

        protected override bool IsCredentialItemTheSame(ProfileCredentialItem expected, ProfileCredentialItem actual)
        {
            // Same rule as the user-name pages, but ProfileName must also be equal. If either
            // DeviceId is 0, devices are matched by DeviceName. Example: id 0 on PC1 with user op
            // and profile A matches id 5 on PC1 with user op and profile A, but not with profile
            // B.
            if (expected.DeviceId == 0 || actual.DeviceId == 0)
            {
                if (expected.DeviceName == actual.DeviceName && expected.UserName == actual.UserName && expected.ProfileName == actual.ProfileName)
                    return true;
            }
            else
            {
                if (expected.DeviceId == actual.DeviceId && expected.UserName == actual.UserName && expected.ProfileName == actual.ProfileName)
                    return true;
            }

            return false;
        }

        protected override CredentialWizardInfoViewModel GetInfoViewModel()
        {
            // The policy text is formatted from the shared resource string with
            // PasswordValidator.PasswordPolicy, and Description02 carries this page's own
            // description.
            var info = new CredentialWizardInfoViewModel(string.Format(Strings.CredentialManagerListPageBaseViewModel_GetInfoViewModel_PasswordPolicy, PasswordValidator.PasswordPolicy))
            {
                Description02 = Strings.UpdateProfileCredentialsPageViewModel_GetInfoViewModel_Description02,
            };
            return info;
        }

        #endregion
    }
}
