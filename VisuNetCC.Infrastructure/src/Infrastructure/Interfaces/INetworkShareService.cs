/*
 * Connects to a share path with the given credentials and returns a bool.
 */
namespace VisuNetCC.Infrastructure.Interfaces {
  public interface INetworkShareService {
    bool ConnectToNetworkShare(string username, string password, string serverPath);
  }
}
