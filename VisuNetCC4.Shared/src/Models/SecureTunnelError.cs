/*
 * Failure kinds a tunnel client reports. The client shown raises only the socket, listener and
 * stop cases.
 */
namespace VisuNetCC4.Shared.Models
{
    public enum SecureTunnelError
    {
        SecureTunnelErrorNone,
        SecureTunnelErrorCertificateUseDefault,
        SecureTunnelErrorCertificateNotAvailable,
        SecureTunnelErrorCertificateNameMismatch,
        SecureTunnelErrorCertificateChainError,
        SecureTunnelErrorSocketNotAvailable,
        SecureTunnelErrorListenerNotConnected,
        SecureTunnelErrorCouldNotStop
    }
}
