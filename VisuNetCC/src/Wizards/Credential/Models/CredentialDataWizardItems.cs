/*
 * Two separate enums, one of credential storage keys and one of credential paths;
 * UpdateProfileCredentials and UpdateAutoLogon appear in both, but the values are distinct types
 * and are not interchangeable.
 */
namespace VisuNetCC.Wizards.Credential.Models
{
    public enum CredentialStorageKeyEnum
    {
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

    public enum CredentialsPathEnum
    {
        ChangeDeviceAccountPath,
        UpdateProfileCredentials,
        UpdateAutoLogon,
        UpdateCommunicationAddress
    }
}
