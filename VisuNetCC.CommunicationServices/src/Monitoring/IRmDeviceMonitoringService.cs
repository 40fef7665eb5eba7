namespace VisuNetCC.CommunicationServices.Monitoring
{
  /// <summary>
  /// Watches the devices of the open project; started once at program start.
  /// </summary>
  public interface IRmDeviceMonitoringService
  {
    void Start();
  }
}
