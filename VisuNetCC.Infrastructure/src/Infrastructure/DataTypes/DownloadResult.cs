/*
 * Outcome of a download; the default value, zero, is Success.
 */
namespace VisuNetCC.Infrastructure.DataTypes {
  public enum DownloadResult {
    Success,
    PartialSuccess,
    NoDevicesFound,
    DownloadFailed
  }
}
