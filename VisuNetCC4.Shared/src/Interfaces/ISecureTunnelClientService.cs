/*
 * Builds a tunnel client from settings, searching first for a free local port if asked.
 */
using VisuNetCC4.Shared.Models;

namespace VisuNetCC4.Shared.Interfaces
{
    public interface ISecureTunnelClientService
    {
        SecureTunnelClient CreateSecureTunnelClient(SecureTunnelClientSettings settings, bool searchFreeLocalPort);
    }
}
