namespace VisuNetCC.Models.ProjectExport;

/// <summary>
/// Represents an export model factory.
/// </summary>
public interface IExportModelFactory {
    /// <summary>
    /// Asynchronously creates an <see cref="ExportDeviceModel"/> from the database.
    /// </summary>
    /// <param name="deviceId"> The device ID. </param>
    /// <returns> The <see cref="ExportDeviceModel"/>. </returns>
    System.Threading.Tasks.Task<ExportDeviceModel> CreateExportDeviceModelAsync(int deviceId);
}
