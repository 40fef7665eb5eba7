namespace VisuNetCC.Infrastructure.DataTypes {
  /// <summary>
  /// How the program signs in to a device: BasicAuthentication with the fixed Shell 5 user and
  /// its password (PIN), or WindowsAuthentication with a stored Windows user (Shell 6). Stored in
  /// the project as a number.
  /// </summary>
  public enum AuthenticationModeEnum {
    BasicAuthentication,
    WindowsAuthentication
  }
}
