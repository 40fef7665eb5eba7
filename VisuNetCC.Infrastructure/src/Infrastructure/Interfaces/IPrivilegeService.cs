/*
 * Gives the current user's id and name, checks privileges, and logs a user in by id and password
 * or by SSO.
 */
using VisuNetCC.Infrastructure.DataTypes;

namespace VisuNetCC.Infrastructure.Interfaces {
  public interface IPrivilegeService {
    int CurrentUserId { get; }
    string CurrentUserName { get; }
    bool HasPrivilege(Privilege privilege);
    void LoginUser(int userId, string password);
    void LoginWithSSO();
  }
}
