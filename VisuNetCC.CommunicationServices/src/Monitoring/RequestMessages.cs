/*
 * Two immutable message types, each carrying only the device id to which an immediate refresh or a
 * forced invalid-password check applies.
 */
namespace VisuNetCC.CommunicationServices.Monitoring
{
  public class RequestImmediateRefreshMessage
  {
    public int DeviceId { get; }

    public RequestImmediateRefreshMessage(int deviceId)
    {
      this.DeviceId = deviceId;
    }
  }

  public class RequestForceInvalidPasswordCheckMessage
  {
    public int DeviceId { get; }

    public RequestForceInvalidPasswordCheckMessage(int deviceId)
    {
      this.DeviceId = deviceId;
    }
  }
}
