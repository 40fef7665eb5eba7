namespace VisuNetCC.Wizards.Credential.Models
{
    /// <summary>
    /// Identifier for fieldnames stored on the <see cref="CredentialWizardViewModel"/>.
    /// </summary>
    public enum CredentialStorageKeyEnum
    {
        /// <summary>
        /// Names the fields a credential wizard stores. The values are numbered by order, so
        /// inserting one renumbers every value after it. Shell 5 and Shell 6 communication are kept
        /// apart.
        /// </summary>
        ChangeDesktopSharing,
        ChangeFactoryReset,
        ChangeLocalUser,
        ChangeLocalUserRole,
        ChangeSmartScreenSaver,
        UpdateAutoLogon,
        UpdateProfileCredentials,
        UpdateShell5Communication,
        UpdateShell6Communication,
    }
}
