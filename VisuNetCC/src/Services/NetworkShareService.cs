/*
 * Connects to a network disk share through the WinApi wrapper, using the given credentials, and
 * reports the outcome as a bool.
 */
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Interfaces;
using static VisuNetCC.Infrastructure.WinApi;

namespace VisuNetCC.Services
{
    class NetworkShareService : INetworkShareService
    {
        public bool ConnectToNetworkShare(string username, string password, string serverPath)
        {
            NetResource networkResource = new NetResource
            {
                Scope = ResourceScope.GlobalNetwork,
                ResourceType = ResourceType.Disk,
                DisplayType = ResourceDisplaytype.Share,
                RemoteName = serverPath
            };

            int result = WinApi.AddConnection(networkResource, password, username, 0);
            // Only a return code of zero counts as success. Any other code becomes false, without
            // being logged or kept.
            if (result != 0)
            {
                return false;
            }

            return true;
        }
    }
}
