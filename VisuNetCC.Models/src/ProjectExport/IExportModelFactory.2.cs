/*
 * Asynchronously builds the export model for the device with the given id.
 */
using System.Threading.Tasks;

using VisuNetCC.Db.Models;

namespace VisuNetCC.Models.ProjectExport
{
    public interface IExportModelFactory
    {
        Task<ExportDeviceModel> CreateExportDeviceModelAsync(int deviceId);
    }
}
