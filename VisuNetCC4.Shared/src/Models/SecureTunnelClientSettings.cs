namespace VisuNetCC4.Shared.Models
{
    /// <summary>
    /// Where the tunnel goes (the device's tunnel port) and the loopback port it listens on. When
    /// the client is made with a free port search, it takes the first free port from
    /// SecureTunnelLocalPort on within SecureTunnelLocalPortRange and writes it back here.
    /// </summary>
    public class SecureTunnelClientSettings
    {
        public string SecureTunnelRemoteServer { get; set; }

        public int SecureTunnelRemotePort { get; set; } = 22314;

        public int SecureTunnelLocalPort { get; set; } = 23314;

        public int SecureTunnelLocalPortRange { get; set; } = 500;
    }
}
