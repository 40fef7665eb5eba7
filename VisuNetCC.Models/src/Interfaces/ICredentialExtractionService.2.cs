/*
 * Reads and writes per-device credential settings (authentication mode, user name and password),
 * each keyed by device id. It also returns two default user names that take no device id.
 */
using VisuNetCC.Infrastructure.DataTypes;

namespace VisuNetCC.Models.Interfaces
{
    public interface ICredentialExtractionService
    {
        string GetDefaultShell5UserName();

        string GetDefaultShell6UserName();

        AuthenticationModeEnum GetAuthenticationMechanism(int deviceId);

        void SetAuthenticationMechanism(int deviceId, AuthenticationModeEnum newAuthenticationMechanism);

        string GetUserName(int deviceId);

        void SetUserName(int deviceId, string newUserName);

        string GetPassword(int deviceId);

        void SetPassword(int deviceId, string newPassword);
    }
}
