namespace VisuNetCC.Infrastructure.DataTypes {
  /// <summary>
  /// Windows auto logon settings the dialog collects and the upload step sends to the device.
  /// </summary>
  public class AutoLogonItem {
    public bool EnableAutoLogon { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }
    public string Domain { get; set; }
  }
}
