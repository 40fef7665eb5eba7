/*
 * Holds the choices the credential wizard collects: the selected path, flags for which local
 * settings to change, and lists of credential item changes per page. The action models pass this
 * one instance to their steps.
 */
using System.Collections.Generic;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Wizards.Credential.Models;

namespace VisuNetCC.Wizards.Credential.Models;

public class CredentialWizardModel
{
    public CredentialsPathEnum Path
    {
        get;
        set;
    }

    public bool IsChangeLocalUserChecked
    {
        get;
        set;
    }

    public bool IsChangeLocalUserRoleChecked
    {
        get;
        set;
    }

    public bool IsChangeDesktopSharingChecked
    {
        get;
        set;
    }

    public bool IsChangeSmartScreenSaverChecked
    {
        get;
        set;
    }

    public bool IsChangeFactoryResetChecked
    {
        get;
        set;
    }

    /// <summary>
    /// Get-only and created with the model, so it is never null; keys are the values the list pages
    /// return as ItemChangesListKey.
    /// </summary>
    public Dictionary<CredentialStorageKeyEnum, List<CredentialItem>> ItemChangesList { get; } = new();
}
