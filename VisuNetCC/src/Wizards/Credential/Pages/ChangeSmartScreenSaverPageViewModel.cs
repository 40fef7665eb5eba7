/*
 * View model for the wizard page that changes smart screen saver PINs. Its items are plain
 * credential items fetched from the provider. It replaces the inherited password validator with a
 * screen-saver-specific one. As a result, the policy text and every validation on this page follow
 * that validator's rules.
 */
using System.Collections.Generic;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure.Helper.PasswordValidator;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Credential.Models;

namespace VisuNetCC.Wizards.Credential.Pages;

public class ChangeSmartScreenSaverPageViewModel : CredentialManagerListPageBaseViewModel<CredentialItem>
{
    protected override CredentialStorageKeyEnum ItemChangesListKey { get; } = CredentialStorageKeyEnum.ChangeSmartScreenSaver;

    /// <summary>
    /// Overriding the property makes the base class and GetInfoViewModel use this validator's
    /// policy, not the default one.
    /// </summary>
    protected override PasswordValidatorBase PasswordValidator { get; set; } = new SmartScreenSaverPasswordValidator();

    public ChangeSmartScreenSaverPageViewModel()
    {
        ShowBackButton = true;
        ShowNextButton = true;
        ShowCancelButton = true;
    }

    protected override List<CredentialItem> GetPageSpecificCredentialItems()
    {
        // Called each time the base needs the page items, with no cache in between.
        return CredentialItemProvider.GetSmartScreenSaverPin();
    }

    /// <summary>
    /// Note: Can be overwritten by derived classes to show a specific info message
    /// </summary>
    protected override CredentialWizardInfoViewModel GetInfoViewModel()
    {
        // Inserts the screen saver validator's policy text into the shared policy format string.
        return new CredentialWizardInfoViewModel(string.Format(Strings.CredentialManagerListPageBaseViewModel_GetInfoViewModel_PasswordPolicy, PasswordValidator.PasswordPolicy))
        {
            Description02 = Strings.ChangeSmartScreenSaverPageViewModel_GetInfoViewModel_Description02
        };
    }
}
