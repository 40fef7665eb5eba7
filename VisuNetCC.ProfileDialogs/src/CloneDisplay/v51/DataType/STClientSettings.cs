/*
 * Groups secure-tunnel options whose field initializers are the defaults. Clone returns a
 * MemberwiseClone as object; every field is a value type or string, so edits to the copy don't
 * reach the original.
 */
namespace VisuNetCC.ProfileDialogs.CloneDisplay.v51.DataType
{
    public class STClientSettings
    {
        public bool SecureTunnelEnable = true;
        public string SecureTunnelRemoteServer = string.Empty;
        public int SecureTunnelRemotePort = 22314;
        public int SecureTunnelLocalPort = 23314;
        public int SecureTunnelLocalPortRange = 500;
        public bool SecureTunnelCertificateAllowDefault = true;
        public bool SecureTunnelCertificateIgnoreNameMismatch;
        public bool SecureTunnelCertificateIgnoreChainError;

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
