using System;
using System.Collections.Generic;
using VisuNetCC.Db.Models;

namespace VisuNetCC.Models.ServiceVersioning
{
    /// <summary>
    /// One step in the version chain. The public methods wrap Upgrade and Downgrade, and the
    /// ForUpload and ForProject pair also record the version the data now matches.
    /// </summary>
    public abstract class ConverterForServiceVersionBase : IServiceVersionConverter
    {
        /// <summary>
        /// Gets the version that this converter can convert from.
        /// </summary>
        public abstract Version ConvertsFromVersion { get; }

        /// <summary>
        /// Gets the version that this converter can convert to.
        /// </summary>
        public abstract Version ConvertsToVersion { get; }

        /// <summary>
        /// Downgrades the <paramref name="rmInfo"/> to the service version previous to the one that is parsed by
        /// this instance.
        /// </summary>
        protected abstract void Downgrade(ref DeviceOfflineModel rmInfo);

        /// <summary>
        /// Upgrades the <paramref name="rmInfo"/> to the service version after the one that is parsed by
        /// this instance.
        /// </summary>
        protected abstract void Upgrade(ref DeviceOfflineModel rmInfo);
        public void DowngradeRmShellInformationForUpload(ref DeviceOfflineModel rmInfo)
        {
            Downgrade(ref rmInfo);
            // The data now matches the older version of this step, so it is stamped with
            // ConvertsFromVersion.
            rmInfo.UpdatedServiceVersion = ConvertsFromVersion.ToString();
        }

        /// <summary>
        /// Uses the <paramref name="currentRMInfo"/> to provide the default values
        /// to the new options/features.
        /// </summary>
        /// <remarks>
        /// This method should mirror the <see cref="Downgrade(ref DeviceOfflineModel)"/> method
        /// such that whenever a new option/feature is downgraded, there should
        /// be a corresponding update when it is upgraded. 
        /// </remarks>
        public virtual void DowngradeWithDefaults(ref DeviceOfflineModel savedOldRMInfo, DeviceOfflineModel currentRMInfo)
        {
            // Profile types are copied only when the current device has them, so a null list on
            // the device never wipes the saved lists.
            Downgrade(ref savedOldRMInfo);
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
			
		}

		public virtual void GetUpgradeChangeLog(ref List<string> changeLog)
        {
            
        }

        public void UpdateRmShellInformationForProject(ref DeviceOfflineModel rmInfo)
        {
            Upgrade(ref rmInfo);
            // The data is stamped with ConvertsToVersion, so a later run can start from this
            // step's target version.
            rmInfo.UpdatedServiceVersion = ConvertsToVersion.ToString();
        }

        /// <summary>
        /// Uses the <paramref name="currentRMInfo"/> to provide the default values
        /// to the new options/features.
        /// </summary>
        /// <remarks>
        /// This method should mirror the <see cref="Upgrade(ref DeviceOfflineModel)"/> method
        /// such that whenever a new option/feature is upgraded, there should
        /// be a corresponding update when it is upgraded. 
        /// </remarks>
        public virtual void UpgradeWithDefaults(ref DeviceOfflineModel savedOldRMInfo, DeviceOfflineModel currentRMInfo)
        {
            // Upgrade runs before the profile types are copied, so the device's profile types win
            // over any that Upgrade sets.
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
    }
}
