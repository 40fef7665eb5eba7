using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using VisuNetRMShell4ServiceClient.Interfaces;

namespace VisuNetCC.CommunicationServices.Interfaces
{
    /// <summary>
    /// Flashes RFID reader config files on a device and lists the config files shipped with the program.
    /// </summary>
    public interface IRfidService
    {
        Task<bool> FlashConfig(IRMShell4MaintenanceServiceClient channel, int deviceId, FileInfo fileInfo);

        IEnumerable<string> GetDefaultRfidConfigFiles();
    }
}
