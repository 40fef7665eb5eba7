using System.Net;
using System.Net.Sockets;
using VisuNetCC4.Shared.Interfaces;
using VisuNetCC4.Shared.Models;

namespace VisuNetCC4.Shared.Services
{
    public class SecureTunnelClientService : ISecureTunnelClientService
    {
        /// <summary>
        /// With <paramref name="searchFreeLocalPort"/>, the first free loopback port from the
        /// settings' local port on (within the range) becomes the local port; null when none is free.
        /// </summary>
        public SecureTunnelClient CreateSecureTunnelClient(SecureTunnelClientSettings settings, bool searchFreeLocalPort)
        {
            if (searchFreeLocalPort)
            {
                int firstPort = settings.SecureTunnelLocalPort;
                settings.SecureTunnelLocalPort = -1;
                for (int port = firstPort; port < firstPort + settings.SecureTunnelLocalPortRange && port <= IPEndPoint.MaxPort; port++)
                {
                    var probe = new TcpListener(IPAddress.Loopback, port);
                    try
                    {
                        probe.Start();
                        settings.SecureTunnelLocalPort = port;
                        break;
                    }
                    catch (SocketException)
                    {
                        // In use; try the next one.
                    }
                    finally
                    {
                        probe.Stop();
                    }
                }

                if (settings.SecureTunnelLocalPort == -1)
                {
                    return null;
                }
            }

            return new SecureTunnelClient(settings);
        }
    }
}
