/*
 * Shared base for each step converter between two adjacent service versions. Subclasses supply the
 * from and to versions and the Downgrade and Upgrade edits. The public methods run those edits on
 * the passed model and then either stamp the version reached or, in the WithDefaults variants,
 * copy the profile type lists from the current model. The change log methods add nothing unless
 * overridden.
 */
using System;
using System.Collections.Generic;

using VisuNetCC.Db.Models;

namespace VisuNetCC.Models.ServiceVersioning
{
    public abstract class ConverterForServiceVersionBase : IServiceVersionConverter
    {
        public abstract Version ConvertsFromVersion { get;  }
        public abstract Version ConvertsToVersion { get; }

        protected abstract void Downgrade(ref DeviceOfflineModel rmInfo);
        protected abstract void Upgrade(ref DeviceOfflineModel rmInfo);

        public void DowngradeRmShellInformationForUpload(ref DeviceOfflineModel rmInfo)
        {
            Downgrade(ref rmInfo);
            // Downgrading stamps the lower version. For the 3.4 to 3.5 converter the model ends
            // with UpdatedServiceVersion "3.4", because Version.ToString prints only the two parts
            // given.
            rmInfo.UpdatedServiceVersion = ConvertsFromVersion.ToString();
        }

        public void UpdateRmShellInformationForProject(ref DeviceOfflineModel rmInfo)
        {
            Upgrade(ref rmInfo);
            rmInfo.UpdatedServiceVersion = ConvertsToVersion.ToString();
        }
        public virtual void DowngradeWithDefaults(ref DeviceOfflineModel savedOldRMInfo, DeviceOfflineModel currentRMInfo)
        {
            Downgrade(ref savedOldRMInfo);

            // These copies run after Downgrade, so they win over it. A null currentRMInfo,
            // OfflineData or list leaves the saved list unchanged, and a present list is assigned
            // by reference. Unlike the upload and project methods, this method stamps no version.
            if (currentRMInfo?.OfflineData?.AvailableProfileTypes2 != null)
            {
                savedOldRMInfo.OfflineData.AvailableProfileTypes2 = currentRMInfo.OfflineData.AvailableProfileTypes2;
            }

            if (currentRMInfo?.OfflineData?.AvailableProfileTypes != null)
            {
                savedOldRMInfo.OfflineData.AvailableProfileTypes = currentRMInfo.OfflineData.AvailableProfileTypes;
            }
        }

        public virtual void UpgradeWithDefaults(ref DeviceOfflineModel savedOldRMInfo, DeviceOfflineModel currentRMInfo)
        {
            Upgrade(ref savedOldRMInfo);

            if (currentRMInfo?.OfflineData?.AvailableProfileTypes2 != null)
            {
                savedOldRMInfo.OfflineData.AvailableProfileTypes2 = currentRMInfo.OfflineData.AvailableProfileTypes2;
            }

            if (currentRMInfo?.OfflineData?.AvailableProfileTypes != null)
            {
                savedOldRMInfo.OfflineData.AvailableProfileTypes = currentRMInfo.OfflineData.AvailableProfileTypes;
            }
        }
        public virtual void GetDowngradeChangeLog(ref List<string> changeLog)
        {
            // nothing to do
        }
        public virtual void GetUpgradeChangeLog(ref List<string> changeLog)
        {
            // nothing to do
        }
    }
}
