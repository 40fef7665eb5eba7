/*
 * Declares one asynchronous operation that uploads offline data for a device through a maintenance
 * service channel the caller passes in.
 */
using System.Threading.Tasks;
using VisuNetCC.AppStore;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Db;
using VisuNetCC.Db.Helper;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC4.Shared.Models;
using VisuNetRMShell4ServiceClient;
using VisuNetRMShell4ServiceClient.Interfaces;

namespace VisuNetCC.Interfaces
{
    public interface IUploadService
    {
        /// <summary>
        /// The UploadResultItem is available only once the returned task completes; deviceId picks
        /// the device whose data is sent.
        /// </summary>
        Task<UploadResultItem> UploadOfflineData(IRMShell4MaintenanceServiceClient channel, int deviceId);
    }
}
