namespace VisuNetCC.Models.Interfaces;

using Infrastructure.DataTypes;

/// <summary>
/// Reads and writes a device's login settings. Which stored values a call uses depends on the
/// service version of the device's profile, so callers pass only the device ID. The user name is a
/// role or group name, and the authentication mechanism belongs to the generic settings. The shell
/// 5 and shell 6 default user names are read without any device.
/// </summary>
public interface ICredentialExtractionService {
    /// <summary>
    /// Gets the name of the default shell 5.
    /// </summary>
    /// <returns> The name of the default shell 5. </returns>
    string GetDefaultShell5UserName();

    /// <summary>
    /// Gets the name of the default shell 6.
    /// </summary>
    /// <returns> The name of the default shell 6. </returns>
    string GetDefaultShell6UserName();

    /// <summary>
    /// Gets the authentication mechanism based on the profile's service version (generic settings).
    /// </summary>
    /// <param name="deviceId"> The device ID. </param>
    /// <returns>
    /// The authentication mechanism based on the profile's service version (generic settings).
    /// </returns>
    AuthenticationModeEnum GetAuthenticationMechanism(int deviceId);

    /// <summary>
    /// Sets the authentication mechanism based on the profile's service version (generic settings).
    /// </summary>
    /// <param name="deviceId"> The device ID. </param>
    /// <param name="newAuthenticationMechanism">
    /// The new authentication mechanism (generic settings).
    /// </param>
    void SetAuthenticationMechanism(int deviceId, AuthenticationModeEnum newAuthenticationMechanism);

    /// <summary>
    /// Gets the role/group name based on the profile's service version.
    /// </summary>
    /// <param name="deviceId"> The device ID. </param>
    /// <returns> The role/group name based on the profile's service version. </returns>
    string GetUserName(int deviceId);

    /// <summary>
    /// Sets the role/group name based on the profile's service version.
    /// </summary>
    /// <param name="deviceId"> The device ID. </param>
    /// <param name="newUserName"> The new role/group name. </param>
    void SetUserName(int deviceId, string newUserName);

    /// <summary>
    /// Gets the password based on the profile's service version.
    /// </summary>
    /// <param name="deviceId"> The device ID. </param>
    /// <returns> The password based on the profile's service version. </returns>
    string GetPassword(int deviceId);

    /// <summary>
    /// Sets the password based on the profile's service version.
    /// </summary>
    /// <param name="deviceId"> The device ID. </param>
    /// <param name="newPassword"> The password. </param>
    void SetPassword(int deviceId, string newPassword);
}
