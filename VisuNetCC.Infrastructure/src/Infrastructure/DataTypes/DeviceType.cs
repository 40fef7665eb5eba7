namespace VisuNetCC.Infrastructure.DataTypes {
  /// <summary>
  /// Named by a using alias only; no member is used.
  /// </summary>
  public enum DeviceType {
  }
}
