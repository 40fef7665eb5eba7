/*
 * View model for the wizard page that changes passwords of local users: it loads the user list
 * asynchronously into a cache, then lets the base page build its list from that cache. Each item
 * holds an old and a new password, and edits to either field are checked here so the item's
 * HasChanges and HasInvalidPassword flags and the shown policy text stay consistent. Passwords can
 * be set in bulk through Edit for the selected rows, copied from an earlier change, or copied in
 * from an imported list that is matched by device and user name.
 */
using DevExpress.Mvvm.DataAnnotations;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using VisuNetCC.Commands;
using VisuNetCC.DataTypes;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Dialogs;
using VisuNetCC.Globals;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Helper.PasswordValidator;
using VisuNetCC.Models;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Credential.Models;

namespace VisuNetCC.Wizards.Credential.Pages
{
    public class ChangeLocalUserPageViewModel : CredentialManagerListPageBaseViewModel<OldPasswordAndUserNameCredentialItem>
    {
        protected override CredentialStorageKeyEnum ItemChangesListKey { get; } = CredentialStorageKeyEnum.ChangeLocalUser;
        /// <summary>
        /// Filled by OnLoadedAsync and handed out by GetPageSpecificCredentialItems; until the load
        /// finishes it is an empty list.
        /// </summary>
        private List<OldPasswordAndUserNameCredentialItem> cachedCredentialItems = new List<OldPasswordAndUserNameCredentialItem>();

        public ChangeLocalUserPageViewModel()
        {
            ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        protected override async Task OnLoadedAsync()
        {
            // The await comes first so the base loading logic runs only once the cache holds the
            // users.
            cachedCredentialItems = await base.CredentialItemProvider.GetLocalUsersAsync();
            base.OnLoaded();
        }

        /// <summary>
        /// Left empty so that a direct OnLoaded call does nothing; the base version runs only from
        /// OnLoadedAsync, after the cache is filled.
        /// </summary>
        public override void OnLoaded() { }

        protected override bool IsCredentialItemTheSame(OldPasswordAndUserNameCredentialItem expected, OldPasswordAndUserNameCredentialItem actual)
        {
            // A DeviceId of 0 on either side means the IDs cannot be compared, so the device name
            // is used instead; for example, DeviceId 0, name "A", user "admin" matches DeviceId 5,
            // name "A", user "admin".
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

        /// <summary>
        /// Both passwords are copied, since the old and new password form a single change.
        /// </summary>
        protected override void TransferDataFromAlreadyChangedItem(OldPasswordAndUserNameCredentialItem newItem, OldPasswordAndUserNameCredentialItem alreadyChangedItem)
        {
            newItem.Password = alreadyChangedItem.Password;
            newItem.OldPassword = alreadyChangedItem.OldPassword;
        }

        protected override List<OldPasswordAndUserNameCredentialItem> GetPageSpecificCredentialItems() => cachedCredentialItems;

        protected override CredentialWizardInfoViewModel GetInfoViewModel()
        {
            CredentialWizardInfoViewModel viewModel = new CredentialWizardInfoViewModel(string.Format(Strings.CredentialManagerListPageBaseViewModel_GetInfoViewModel_PasswordPolicy, PasswordValidator.PasswordPolicy))
            {
                Description02 = Strings.ChangeLocalUserPageViewModel_GetInfoViewModel_Description02
            };

            return viewModel;
        }

        protected override void CredentialItemOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is OldPasswordAndUserNameCredentialItem changedItem)
            {
                // Other property changes are ignored, so only the two password fields affect the
                // flags.
                if (e.PropertyName == nameof(OldPasswordAndUserNameCredentialItem.Password)
                    || e.PropertyName == nameof(OldPasswordAndUserNameCredentialItem.OldPassword))
                {
                    // Both fields cleared means the item is back to unchanged and counts as valid.
                    if (string.IsNullOrEmpty(changedItem.Password) && string.IsNullOrEmpty(changedItem.OldPassword))
                    {
                        changedItem.HasChanges = false;
                        changedItem.HasInvalidPassword = false;
                        return;
                    }

                    // Exactly one of the two fields filled in is an incomplete change: it is
                    // marked changed but invalid, and the policy text is replaced by the
                    // cannot-be-empty message.
                    if ((!string.IsNullOrEmpty(changedItem.Password) && string.IsNullOrEmpty(changedItem.OldPassword))
                        || (string.IsNullOrEmpty(changedItem.Password) && !string.IsNullOrEmpty(changedItem.OldPassword)))
                    {
                        changedItem.HasChanges = true;
                        changedItem.HasInvalidPassword = true;
                        PasswordPolicy = Strings.ChangeLocalUserPageViewModel_PasswordCannotBeEmpty;
                        return;
                    }

                    // Only the new password is checked against the policy; a null error code means
                    // it passed.
                    string passwordPolicyErrorCode = PasswordValidator.Validate(changedItem.Password);
                    changedItem.HasChanges = true;
                    changedItem.HasInvalidPassword = passwordPolicyErrorCode != null;
                    if (passwordPolicyErrorCode != null)
                    {
                        // The policy text is set only on failure, so a valid password leaves
                        // whatever text was shown before.
                        PasswordPolicy = PasswordValidator.PasswordPolicy;
                    }
                }
            }
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public override void Edit()
        {
            // The dialog gets the number of selected rows and the page's validator; a null result
            // means it was cancelled and nothing is changed.
            OldAndNewPasswordItem changedPassword = IoC.Instance.Get<CredentialWizardChangeOldAndNewPasswordCommand>().Execute(SelectedCredentials.Count, PasswordValidator);
            if (changedPassword is null)
            {
                return;
            }

            // The same old and new password pair is applied to every selected row.
            foreach (OldPasswordAndUserNameCredentialItem selectedCredential in SelectedCredentials)
            {
                selectedCredential.OldPassword = changedPassword.OldPassword;
                selectedCredential.Password = changedPassword.NewPassword;
            }
        }

        protected override void ImportedListProcessing(List<OldPasswordAndUserNameCredentialItem> items)
        {
            // For each imported item only the first matching page item takes its passwords;
            // imported items with no match are skipped.
            foreach (OldPasswordAndUserNameCredentialItem item in items)
            {
                foreach (OldPasswordAndUserNameCredentialItem changedItem in CredentialItems)
                {
                    if (IsCredentialItemTheSame(changedItem, item))
                    {
                        changedItem.Password = item.Password;
                        changedItem.OldPassword = item.OldPassword;
                        break;
                    }
                }
            }
        }
    }
}
