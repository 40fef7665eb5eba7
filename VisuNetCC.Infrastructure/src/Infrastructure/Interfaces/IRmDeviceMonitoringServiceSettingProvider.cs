namespace VisuNetCC.Infrastructure.Interfaces {
  /// <summary>
  /// Settings of the device monitoring.
  /// </summary>
  public interface IRmDeviceMonitoringServiceSettingProvider {
    /// <summary>
    /// Seconds between two refreshes of a device.
    /// </summary>
    int RefreshCycleTimeout { get; }
  }
}
