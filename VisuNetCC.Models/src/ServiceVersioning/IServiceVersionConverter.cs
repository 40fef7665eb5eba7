namespace VisuNetCC.Models.ServiceVersioning;

using VisuNetCC.Db.Models;

/// <summary>
/// Migrates a device's RM shell information across one service-version step. Both methods take the
/// model by ref, so an implementation may replace the instance. Callers should keep using the
/// variable they passed.
/// </summary>
public interface IServiceVersionConverter {
    /// <summary>
    /// Gets the service version this instance upgrades from.
    /// </summary>
    /// <returns> The service version this instance converts from. </returns>
    System.Version ConvertsFromVersion { get; }

    /// <summary>
    /// Gets the service version this instance upgrades to.
    /// </summary>
    /// <returns> The service version this instance converts to. </returns>
    System.Version ConvertsToVersion { get; }

    /// <summary>
    /// Upgrades the RM shell information for the project.
    /// </summary>
    /// <param name="rmInfo"> [in,out] Information describing the RM. </param>
    void UpdateRmShellInformationForProject(ref DeviceOfflineModel rmInfo);

    /// <summary>
    /// Downgrades the RM shell information for the upload.
    /// </summary>
    /// <param name="rmInfo"> [in,out] Information describing the RM. </param>
    void DowngradeRmShellInformationForUpload(ref DeviceOfflineModel rmInfo);
}
