using VisuNetCC.Infrastructure.Interfaces;

namespace VisuNetCC.Infrastructure.Services {
  /// <summary>
  /// Hands the monitoring the refresh cycle of the program's settings, read anew on each call.
  /// </summary>
  public class VisuNetCcSettingsServiceRmDeviceMonitoringServiceSettingProvider : IRmDeviceMonitoringServiceSettingProvider {
    public int RefreshCycleTimeout => VisuNetCCSettingsService.Instance.GetVisuNetCCSettings().RefreshCycleTimeout;
  }
}
