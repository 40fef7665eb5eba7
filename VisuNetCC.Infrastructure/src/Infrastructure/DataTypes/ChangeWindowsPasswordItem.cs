/*
 * Carries a user name with its old and new Windows passwords.
 */
namespace VisuNetCC.Infrastructure.DataTypes {
  public class ChangeWindowsPasswordItem {
    public string UserName { get; set; }
    public string OldPassword { get; set; }
    public string NewPassword { get; set; }
  }
}
