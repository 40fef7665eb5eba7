/*
 * One version step for device offline data: update for a project, downgrade for upload. The ref
 * parameters let an implementation replace the caller's model instance.
 */
using System;

using VisuNetCC.Db.Models;

namespace VisuNetCC.Models.ServiceVersioning {
    public interface IServiceVersionConverter {
        Version ConvertsFromVersion { get; }

        Version ConvertsToVersion { get; }

        void UpdateRmShellInformationForProject(ref DeviceOfflineModel rmInfo);

        void DowngradeRmShellInformationForUpload(ref DeviceOfflineModel rmInfo);
    }
}
