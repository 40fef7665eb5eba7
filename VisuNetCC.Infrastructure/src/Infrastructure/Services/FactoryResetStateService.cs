using System.Collections.Generic;
using VisuNetCC.Infrastructure.Interfaces;

namespace VisuNetCC.Infrastructure.Services {
  /// <summary>
  /// Kept in memory only: after a restart no device counts as being in factory reset.
  /// </summary>
  public class FactoryResetStateService : IFactoryResetStateService {
    readonly HashSet<int> deviceIds = new HashSet<int>();

    public void AddDeviceInFactoryResetState(int deviceId) {
      lock (deviceIds) {
        deviceIds.Add(deviceId);
      }
    }

    public void RemoveDeviceFromFactoryResetState(int deviceId) {
      lock (deviceIds) {
        deviceIds.Remove(deviceId);
      }
    }

    public bool IsInsideFactoryResetState(int deviceId) {
      lock (deviceIds) {
        return deviceIds.Contains(deviceId);
      }
    }
  }
}
