using System.Security.Cryptography.X509Certificates;

namespace VisuNetCC.Infrastructure.Interfaces {
  /// <summary>
  /// Decides whether a device certificate that failed validation is accepted.
  /// </summary>
  public interface ICheckAndAllowCertificateCommand {
    bool Execute(X509Certificate2 certificate, int deviceId, bool hasChainTrustError, bool hasNameMismatch, bool hasValidTimeError);
  }
}
