namespace VisuNetCC.Infrastructure.Interfaces {
  /// <summary>
  /// Devices that are running a factory reset now, so the monitoring leaves them alone.
  /// </summary>
  public interface IFactoryResetStateService {
    void AddDeviceInFactoryResetState(int deviceId);
    void RemoveDeviceFromFactoryResetState(int deviceId);
    bool IsInsideFactoryResetState(int deviceId);
  }
}
