/*
 * Possible upload outcomes; the default value, zero, is Success.
 */
namespace VisuNetCC.Infrastructure.DataTypes {
  public enum UploadResult {
    Success,
    Warning,
    Error,
    UploadFailed,
    UploadFailedSecureTunnel,
    MissingCCLicense
  }
}
