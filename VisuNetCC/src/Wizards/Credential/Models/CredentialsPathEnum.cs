namespace VisuNetCC.Wizards.Credential.Models
{
    /// <summary>
    /// Identifier for credential paths configured on the <see cref="CredentialWizardViewModel"/>.
    /// </summary>
    public enum CredentialsPathEnum
    {
        /// <summary>
        /// Names the credential paths a credential wizard can take. No value is given explicitly,
        /// so the order sets the numbers.
        /// </summary>
        ChangeDeviceAccountPath,
        UpdateProfileCredentials,
        UpdateAutoLogon,
        UpdateCommunicationAddress,
    }
}
