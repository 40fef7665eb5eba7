namespace VisuNetCC.Db.Models;

using Infrastructure.DataTypes;

/// <summary>
///     The model of the credential. Credentials are used to log into the display.
/// </summary>
public class CredentialModel
{
    /// <summary>
    ///     Gets or sets the credential ID.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    ///     Gets or sets the authentication mode. Active Directory or simple login.
    /// </summary>
    public AuthenticationModeEnum AuthenticationMode { get; set; }

    /// <summary>
    ///     Gets or sets the name if the Active Directory mode is used.
    /// </summary>
    public string? WindowsUserName { get; set; }

    /// <summary>
    ///     Gets or sets the password if the Active Directory mode is used.
    /// </summary>
    public string WindowsPassword { get; set; }

    /// <summary>
    ///     Gets or sets the hashed password if the simple login moode is used without Active Directory.
    /// </summary>
    public string PasswordHash { get; set; }
}
