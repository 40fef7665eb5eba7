/*
 * Supplies credential item lists by category: local users and their roles, desktop sharing and
 * factory reset passwords, the smart screen saver PIN, profile credentials, automatic logon
 * credentials and two sets of shell communication credentials. Only the local user list is fetched
 * asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using VisuNetCC.DataTypes.CredentialItems;

namespace VisuNetCC.Interfaces
{
    public interface ICredentialItemProvider
    {
        Task<List<OldPasswordAndUserNameCredentialItem>> GetLocalUsersAsync();

        List<UserNameCredentialItem> GetLocalUserRoles();

        List<CredentialItem> GetDesktopSharingPasswords();

        List<CredentialItem> GetSmartScreenSaverPin();

        List<CredentialItem> GetFactoryResetPasswords();

        List<ProfileCredentialItem> GetProfileCredentials();

        List<UserNameCredentialItem> GetAutoLogonCredentials();

        List<UserNameCredentialItem> GetRMShell6CommunicationCredentials();

        List<UserNameCredentialItem> GetRMShell5CommunicationCredentials();
    }
}
