using System;
using System.Collections.Generic;
using System.Linq;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Models.ServiceVersioning
{
    /// <summary>
    /// Holds every step converter and picks the steps needed for a version range. Each step's from
    /// version must equal the previous step's to version, or a range will skip data.
    /// </summary>
    public class ServiceVersionConverter
    {
        private readonly List<ConverterForServiceVersionBase> _serviceVersionConverters;

        public ServiceVersionConverter()
        {
            // List order does not matter because every lookup sorts by version, but adding a new
            // version needs a new entry here.
            _serviceVersionConverters = new List<ConverterForServiceVersionBase>
            {
                new ConverterForServiceVersion10To11(),
                new ConverterForServiceVersion11To12(),
                new ConverterForServiceVersion12To13(),
                new ConverterForServiceVersion13To20(),
                new ConverterForServiceVersion20To21(),
                new ConverterForServiceVersion21To22(),
                new ConverterForServiceVersion22To23(),
                new ConverterForServiceVersion23To24(),
                new ConverterForServiceVersion24To25(),
                new ConverterForServiceVersion25To30(),
                new ConverterForServiceVersion30To31(),
                new ConverterForServiceVersion31To32(),
                new ConverterForServiceVersion32To33(),
                new ConverterForServiceVersion33To34(),
                new ConverterForServiceVersion34To35()
            };
        }
        
        /// <summary>
        /// Uses the RmInfo in which the OfflineData was saved (and to which we will return).
        /// As well as the current RMInfo which is a more up-to-date version.
        /// </summary>
        /// <param name="savedOldRMInfo"></param>
        /// <param name="currentRMInfo"></param>
        /// <param name="newServiceVersion"></param>
        /// <returns></returns>
        public DeviceOfflineModel DowngradeRMShellInformationForConverting(DeviceOfflineModel savedOldRMInfo, DeviceOfflineModel currentRMInfo, string newServiceVersion)
        {
            // A missing saved file gives null instead of throwing.
            if (savedOldRMInfo == null)
            {
                return null;
            }

	        // The saved data is first brought down to its own last service version, and the
	        // downgrade steps then start from that point.
	        var rmShellInformationForUpload = DowngradeRmShellInformationForUpload(savedOldRMInfo, savedOldRMInfo.LastServiceVersion);

            var rmConvertedShellInformationForProject =
                DataContractCopier.GetDeepCopy(rmShellInformationForUpload);
            { 
                // Only steps that lie fully within the range are used; for example, going from 3.2
                // to 2.5 uses 31To32, 30To31 and 25To30, newest first.
                var converterForServiceVersionBases = this.GetDowngradeConverters(rmShellInformationForUpload.LastServiceVersion, newServiceVersion);
                foreach (var converter in converterForServiceVersionBases)
                {
                    converter.DowngradeWithDefaults(ref rmConvertedShellInformationForProject, currentRMInfo);
                }
            }
            rmConvertedShellInformationForProject.LastServiceVersion = newServiceVersion;
            rmConvertedShellInformationForProject.UpdatedServiceVersion = newServiceVersion; // set blocking flag that forces upload for this converted file
            // Unlike the saved file, currentRMInfo is used here without a null check.
            rmConvertedShellInformationForProject.OfflineData.ShellVersion = currentRMInfo.LastShellVersion;
            rmConvertedShellInformationForProject.LastSynchronizationTime = currentRMInfo.LastSynchronizationTime;
            return rmConvertedShellInformationForProject;
        }

        /// <summary>
        /// Deep copy <paramref name="rmInfo"/> and then downgrades it to be sent to the service.
        /// Already Downcasted Files should be downgradeable (to at least 1.0.)
        /// </summary>
        /// <param name="rmInfo"></param>
        /// <param name="expectedServiceVersion">Service Version that was designed to understand </param>
        /// <returns></returns>
        public DeviceOfflineModel DowngradeRmShellInformationForUpload(DeviceOfflineModel rmInfo, string expectedServiceVersion)
        {
            if (rmInfo == null)
            {
                return null;
            }

	        // Takes every step whose target is above the expected version, newest first; for
	        // example, an expected 3.0 on a 3.2 list gives 31To32 then 30To31.
	        var converterForServiceVersions = this.GetDowngradeConverters(expectedServiceVersion);
            Log.Debug(this, $"Downgrading RMShellInformation with {converterForServiceVersions.Count} converters.");

            // The steps work on a deep copy, so the caller's model is not changed.
            var rmConvertedShellInformation = DataContractCopier.GetDeepCopy(rmInfo);
            foreach (var converter in converterForServiceVersions)
            {
                converter.DowngradeRmShellInformationForUpload(ref rmConvertedShellInformation);
            }

            RemoveNetworkAdapterInformation(ref rmConvertedShellInformation, expectedServiceVersion);
            // This runs after all steps, so a value of 5 holds whatever the steps set. The unit
            // used is minutes.
            EnsureMaxClockSkewIsAtLeastFiveSeconds(ref rmConvertedShellInformation);

            return rmConvertedShellInformation;
        }

		public List<string> GetChangeLog(string fromVersion, string toVersion)
        {
	        List<string> changelog = new List<string>();
	        // Equal versions take the upgrade path and find no steps, so the result is an empty
	        // log.
	        if (new Version(fromVersion) <= new Version(toVersion))
	        {
		       
				var converterForServiceVersions = GetUpgradeConverters(fromVersion, toVersion);
				foreach (var converter in converterForServiceVersions)
				{
					converter.GetUpgradeChangeLog(ref changelog);
				}
			}
	        else
	        {
		        var converterForServiceVersions = GetDowngradeConverters(fromVersion, toVersion);
		        foreach (var converter in converterForServiceVersions)
		        {
			        converter.GetDowngradeChangeLog(ref changelog);
		        }

			}

	        return changelog;
        }

		public DeviceOfflineModel UpdateRMShellInformationForConverting(DeviceOfflineModel savedOldRMInfo, DeviceOfflineModel currentRMInfo, string newServiceVersion)
        {
            if (savedOldRMInfo == null)
            {
                return null;
            }

            // The saved data is first brought down to its own recorded version, and the upgrade
            // then starts from that point.
            var rmShellInformationForUpload = DowngradeRmShellInformationForUpload(savedOldRMInfo, savedOldRMInfo.LastServiceVersion);


			var rmConvertedShellInformationForProject =
                DataContractCopier.GetDeepCopy(rmShellInformationForUpload);
                {
                    // A step is used only if both its from and to versions lie inside the range;
                    // for example, 2.5 to 3.2 uses 25To30, 30To31 and 31To32.
                    var converterForServiceVersionBases = this.GetUpgradeConverters(rmShellInformationForUpload.LastServiceVersion, newServiceVersion);
                    foreach (var converter in converterForServiceVersionBases)
                    {
                        converter.UpgradeWithDefaults(ref rmConvertedShellInformationForProject, currentRMInfo);
                    }
                }
            rmConvertedShellInformationForProject.LastServiceVersion = newServiceVersion;
		    rmConvertedShellInformationForProject.UpdatedServiceVersion = newServiceVersion; // set blocking flag that forces upload for this converted file
		    rmConvertedShellInformationForProject.OfflineData.ShellVersion = currentRMInfo.LastShellVersion;
		    rmConvertedShellInformationForProject.LastSynchronizationTime = currentRMInfo.LastSynchronizationTime;

			return rmConvertedShellInformationForProject;
		}

		public DeviceOfflineModel UpdateRmShellInformationForProject(DeviceOfflineModel rmInfo)
        {
            if (rmInfo == null)
            {
                return null;
            }

	        // Starts from UpdatedServiceVersion, not LastServiceVersion, and runs every step from
	        // that version to the newest one.
	        var converterForServiceVersions = this.GetUpgradeConverters(rmInfo.UpdatedServiceVersion);
            Log.Debug(this, $"Updating RMShellInformation of {rmInfo?.OfflineData?.ComputerName} with {converterForServiceVersions?.Count()} converters.");

            var newRmInfo = DataContractCopier.GetDeepCopy(rmInfo);
            foreach (var converter in converterForServiceVersions)
            {
                converter.UpdateRmShellInformationForProject(ref newRmInfo);
            }

            return newRmInfo;
        }

        /// <summary>
        /// Checks if device data requires conversion based on:
        /// - device was synchronized at least once
        /// - current device service version differs from the last synchronized service version
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public bool CheckRequireConversion(DeviceModel device)
        {
            // if deivce was synchronized before then check if the last service version is different from the current one
            if (device.OfflineData.LastSynchronizationTime != null)
            {
                Version lastServiceVersionOfData;
				// A failed parse leaves the value null, and the check below then returns false.
				if (!Version.TryParse(device.OfflineData?.LastServiceVersion, out lastServiceVersionOfData))
				{
					Log.Error(this, "Could not Parse the last service Version of " +  device.Name + ".");
				} 

                Version currentServiceVersion;
				if (!Version.TryParse(device?.OnlineData?.CurrentServiceVersion, out currentServiceVersion))
				{
					Log.Error(this, "Could not Parse the current service Version of " + device.Name+ ".");
				} 

				// If either version can't be read, no conversion is done rather than risking a
				// guess.
				if (lastServiceVersionOfData == null || currentServiceVersion == null)
                {
                    // customer file can't be parsed and we can't convert it
                    return false;
                }

                // Any difference counts, in either direction, including build or revision numbers.
                if (lastServiceVersionOfData == currentServiceVersion)
                {
                    // file is already up to date, no conversion needed
                    return false;
                }
                else
                {
                    // major or minor changed, conversion needed
                    return true;
                }
            }
            // no conversion needed since file was not before synchronized on the device
            return false;
        }
        /// <summary>
        /// True only when the majors are 1 and 2, in either order, and the versions differ.
        /// </summary>
        public bool CheckIsShell4ToShell5(DeviceModel device)
        {
            // if deivce was synchronized before then check if the last service version is different from the current one
            if (device.OfflineData.LastSynchronizationTime != null)
            {
                Version lastServiceVersionOfData;
                if (!Version.TryParse(device.OfflineData.LastServiceVersion, out lastServiceVersionOfData))
                {
                    Log.Error(this, "Could not Parse the last service Version of " +  device.Name + ".");
                } 

                Version currentServiceVersion;
                if (!Version.TryParse(device.OnlineData.CurrentServiceVersion, out currentServiceVersion))
                {
                    Log.Error(this, "Could not Parse the current service Version of " + device.Name+ ".");
                } 

                if (lastServiceVersionOfData == null || currentServiceVersion == null)
                {
                    // customer file can't be parsed and we can't convert it
                    return false;
                }

                if (lastServiceVersionOfData == currentServiceVersion)
                {
                    // file is already up to date, no conversion needed
                    return false;
                }

                if (lastServiceVersionOfData.Major == 1 && currentServiceVersion.Major == 2)
                {
                    // major of last service version file is shell 4 and 5 is the one in device
                    return true;
                }
                else if (lastServiceVersionOfData.Major == 2 && currentServiceVersion.Major == 1)
                {
                    // major of last service version file is shell 5 and 4 is the one in device
                    return true;
                }
                else
                {
                    return false;
                } 
            }
            // no conversion needed since file was not before synchronized on the device
            return false;
        }
        /// <summary>
        /// True only when the majors are 2 and 3, in either order, and the versions differ.
        /// </summary>
        public bool CheckIsShell5ToShell6(DeviceModel device)
        {
            // if deivce was synchronized before then check if the last service version is different from the current one
            if (device.OfflineData.LastSynchronizationTime != null)
            {
                Version lastServiceVersionOfData;
                if (!Version.TryParse(device.OfflineData.LastServiceVersion, out lastServiceVersionOfData))
                {
                    Log.Error(this, "Could not Parse the last service Version of " +  device.Name + ".");
                } 

                Version currentServiceVersion;
                if (!Version.TryParse(device.OnlineData.CurrentServiceVersion, out currentServiceVersion))
                {
                    Log.Error(this, "Could not Parse the current service Version of " + device.Name+ ".");
                } 

                if (lastServiceVersionOfData == null || currentServiceVersion == null)
                {
                    // customer file can't be parsed and we can't convert it
                    return false;
                }

                if (lastServiceVersionOfData == currentServiceVersion)
                {
                    // file is already up to date, no conversion needed
                    return false;
                }

                if (lastServiceVersionOfData.Major == 2 && currentServiceVersion.Major == 3)
                {
                    // major of last service version file is shell 5 and shell 6 is the one in device
                    return true;
                }
                else if (lastServiceVersionOfData.Major == 3 && currentServiceVersion.Major == 2)
                {
                    // major of last service version file is shell 6 and shell 5 is the one in device
                    return true;
                }
                else
                {
                    return false;
                } 
            }
            // no conversion needed since file was not before synchronized on the device
            return false;
        }

		private void EnsureMaxClockSkewIsAtLeastFiveSeconds(ref DeviceOfflineModel rmInfo)
        {
            if (rmInfo.OfflineData.VisunetCCSettings.MaxClockSkewMinutes < 5)
            {
                rmInfo.OfflineData.VisunetCCSettings.MaxClockSkewMinutes = 5;
            }
        }
        /// <summary>
        /// TakeWhile depends on the descending order: it stops at the first step whose target is
        /// not above the given version.
        /// </summary>
        private IList<ConverterForServiceVersionBase> GetDowngradeConverters(string beginningVersion)
        {
            return _serviceVersionConverters
                .OrderByDescending(converter => converter.ConvertsToVersion)
                .TakeWhile(converter => converter.ConvertsToVersion > new Version(beginningVersion))
                .ToList();
        }

        private IList<ConverterForServiceVersionBase> GetDowngradeConverters(string beginningVersion, string endVersion)
        {
	        var converters = _serviceVersionConverters
				.OrderByDescending(converter => converter.ConvertsToVersion).ToList();
	        var converterToReturn = new List<ConverterForServiceVersionBase>();
	        foreach (var converter in converters)
	        {
		        // A step is used only if it lies fully inside the range from endVersion to
		        // beginningVersion.
		        if (converter.ConvertsToVersion <= new Version(beginningVersion) && converter.ConvertsFromVersion >= new Version(endVersion))
		        {
			        converterToReturn.Add(converter);
		        }
	        }

	        return converterToReturn;
        }

        private IList<ConverterForServiceVersionBase> GetUpgradeConverters(string beginningVersion)
        {
            // SkipWhile depends on the ascending order: it skips steps that start below the given
            // version and keeps all steps after that.
            return _serviceVersionConverters
                .OrderBy(converter => converter.ConvertsFromVersion)
                .SkipWhile(converter => converter.ConvertsFromVersion < new Version(beginningVersion))
                .ToList();
        }

		private IList<ConverterForServiceVersionBase> GetUpgradeConverters(string beginningVersion, string endVersion)
		{
			var converters = _serviceVersionConverters
				.OrderBy(converter => converter.ConvertsFromVersion).ToList();
			var converterToReturn = new List<ConverterForServiceVersionBase>();
			foreach (var converter in converters)
			{
				if (converter.ConvertsFromVersion >= new Version(beginningVersion) && converter.ConvertsToVersion <= new Version(endVersion))
				{
					converterToReturn.Add(converter);
				}
			}

			return converterToReturn;
		}

        private void RemoveNetworkAdapterInformation(ref DeviceOfflineModel rmInfo, string expectedServiceVersion)
        {
            Log.Debug(this, "RemoveNetworkAdapterInformation()");
            // Network adapter data is emptied only for versions below 1.3.
            if (new Version(expectedServiceVersion) < new Version("1.3"))
            {
                rmInfo.OfflineData.NetworkAdapterInfo = new VisuNetServiceContracts.NetworkAdapterInformation[0];
            }
        }
    }
}
