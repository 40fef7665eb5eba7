/*
 * View model for the wizard page that changes local user passwords on devices. The local users are
 * fetched asynchronously into a cache when the page loads, and only after that does the base
 * class's load logic run. Each item carries an old and a new password. Every edit, whether typed
 * into a cell, set through the Edit dialog or taken from an import, passes through the
 * property-change check that sets HasChanges and HasInvalidPassword. Items are matched by device
 * and user name, both when restoring earlier changes and when importing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Mvvm.DataAnnotations;
using VisuNetCC.Commands;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Credential.Models;

namespace VisuNetCC.Wizards.Credential.Pages;

public class ChangeLocalUserPageViewModel : CredentialManagerListPageBaseViewModel<OldPasswordAndUserNameCredentialItem>
{
    /// <summary>
    /// Starts as an empty list so GetPageSpecificCredentialItems never returns null before
    /// OnLoadedAsync has filled it.
    /// </summary>
    private List<OldPasswordAndUserNameCredentialItem> cachedCredentialItems = [];

    protected override CredentialStorageKeyEnum ItemChangesListKey { get; } = CredentialStorageKeyEnum.ChangeLocalUser;

    public ChangeLocalUserPageViewModel()
    {
        ShowBackButton = true;
        ShowNextButton = true;
        ShowCancelButton = true;
    }

    protected override async Task OnLoadedAsync()
    {
        cachedCredentialItems = await CredentialItemProvider.GetLocalUsersAsync();
        // Calls the base implementation directly, not the empty override below, so the base load
        // logic starts only after cachedCredentialItems holds the fetched users.
        base.OnLoaded();
    }

    /// <summary>
    /// Will not be called anymore because we do it manually at OnLoadAssync
    /// </summary>
    public override void OnLoaded()
    {
    }

    /// <summary>
    /// A DeviceId of 0 on either side means the id is unusable, so the match falls back to
    /// DeviceName plus UserName. For example, (Id 0, "A", "x") against (Id 5, "A", "x") is true,
    /// and (Id 3, "A", "x") against (Id 5, "A", "x") is false.
    /// </summary>
    protected override bool IsCredentialItemTheSame(OldPasswordAndUserNameCredentialItem expected, OldPasswordAndUserNameCredentialItem actual)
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
    /// Both the new and the old password are copied, because this page needs the pair to apply a
    /// change.
    /// </summary>
    protected override void TransferDataFromAlreadyChangedItem(OldPasswordAndUserNameCredentialItem newItem, OldPasswordAndUserNameCredentialItem alreadyChangedItem)
    {
        newItem.Password = alreadyChangedItem.Password;
        newItem.OldPassword = alreadyChangedItem.OldPassword;
    }

    protected override List<OldPasswordAndUserNameCredentialItem> GetPageSpecificCredentialItems()
    {
        return cachedCredentialItems;
    }

    /// <summary>
    /// Note: Can be overwritten by derived classes to show a specific info message
    /// </summary>
    protected override CredentialWizardInfoViewModel GetInfoViewModel()
    {
        return new CredentialWizardInfoViewModel(string.Format(Strings.CredentialManagerListPageBaseViewModel_GetInfoViewModel_PasswordPolicy, PasswordValidator.PasswordPolicy))
        {
            Description02 = Strings.ChangeLocalUserPageViewModel_GetInfoViewModel_Description02
        };
    }

    protected override void CredentialItemOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (sender is OldPasswordAndUserNameCredentialItem item)
        {
            if (e.PropertyName is nameof(item.Password) or nameof(item.OldPassword))
            {
                // Clearing both fields turns the row back into "no change", so it counts neither
                // as changed nor as invalid.
                if (string.IsNullOrEmpty(item.Password) && string.IsNullOrEmpty(item.OldPassword))
                {
                    item.HasChanges = false;
                    item.HasInvalidPassword = false;
                    return;
                }

                // If only one of the two is filled, the row counts as changed but invalid, and the
                // policy text is replaced by the "cannot be empty" message.
                if (!string.IsNullOrEmpty(item.Password) && string.IsNullOrEmpty(item.OldPassword) ||
                    string.IsNullOrEmpty(item.Password) && !string.IsNullOrEmpty(item.OldPassword))
                {
                    item.HasChanges = true;
                    item.HasInvalidPassword = true;
                    PasswordPolicy = Strings.ChangeLocalUserPageViewModel_PasswordCannotBeEmpty;
                    return;
                }

                // Only the new password is checked against the policy. A null result means it is
                // valid.
                var result = PasswordValidator.Validate(item.Password);
                item.HasChanges = true;
                item.HasInvalidPassword = result != null;

                if (result != null)
                {
                    PasswordPolicy = PasswordValidator.PasswordPolicy;
                }
            }
        }
    }

    [Command]
    public override void Edit()
    {
        // The dialog receives the selection count and this page's validator. A null result leaves
        // every selected row unchanged.
        var result = IoC.Instance.Get<CredentialWizardChangeOldAndNewPasswordCommand>().Execute(SelectedCredentials.Count, PasswordValidator);
        if (result == null)
        {
            return;
        }

        // The same old and new password pair is written to every selected row.
        foreach (var selectedCredential in SelectedCredentials)
        {
            selectedCredential.OldPassword = result.OldPassword;
            selectedCredential.Password = result.NewPassword;
        }
    }

    /// <summary>
    /// Each imported entry updates only the first current row it matches, because of the break.
    /// Imported entries with no matching row are skipped here.
    /// </summary>
    protected override void ImportedListProcessing(List<OldPasswordAndUserNameCredentialItem> items)
    {
        foreach (var importedCredential in items)
        {
            foreach (var currentCredential in CredentialItems)
            {
                if (IsCredentialItemTheSame(currentCredential, importedCredential))
                {
                    currentCredential.Password = importedCredential.Password;
                    currentCredential.OldPassword = importedCredential.OldPassword;

                    break;
                }
            }
        }
    }
}
