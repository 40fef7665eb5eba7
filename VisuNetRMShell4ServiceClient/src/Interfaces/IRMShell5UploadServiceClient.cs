using System.ServiceModel;
using VisuNetServiceContracts;

namespace VisuNetRMShell4ServiceClient.Interfaces
{
    /// <summary>
    /// The client channel of a device's upload service: its contract joined with <see cref="IClientChannel"/>,
    /// as a <see cref="ChannelFactory{TChannel}"/> creates it.
    /// </summary>
    public interface IRMShell5UploadServiceClient : IRMShell5UploadService, IClientChannel
    {
    }
}
