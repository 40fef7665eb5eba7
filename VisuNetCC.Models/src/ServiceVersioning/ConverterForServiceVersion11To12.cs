/*
 * Converts the device offline model between service versions 1.1 and 1.2. Upgrade turns the keyed
 * AvailableProfileTypes pairs into the flat AvailableProfileTypes2 list and fills the list of
 * available touch types. That list has a GXP entry only when the model's LastServiceVersion is
 * exactly "1.1". Upgrade also starts an empty AutoConnectionInformation list and sets the
 * clock-skew limit to its default. Downgrade removes the touch-type list and rebuilds the keyed
 * pairs from AvailableProfileTypes2. UpgradeWithDefaults and the change-log methods cover the
 * clock-skew setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VisuNetCC.Db.Models;
using VisuNetServiceContracts;

namespace VisuNetCC.Models.ServiceVersioning
{
    /// <summary>
    /// This class converts the RM_info data from BaseConverter version 1.1
    /// to version 1.2"/>
    /// </summary>
    public class ConverterForServiceVersion11To12 : ConverterForServiceVersionBase
    {
        /// <summary>
        /// Default MaxClockSkewMinutes written on upgrade: 1440 minutes, which is one day.
        /// </summary>
        private const int MAX_CLOCK_SKEW_DEFAULT = 1440;

        public override Version ConvertsFromVersion => new Version("1.1");

        public override Version ConvertsToVersion => new Version("1.2");

        protected override void Upgrade(ref DeviceOfflineModel rmInfo)
        {
            Patch_AvailableProfileTypes_to_AvailableProfileTypes2(rmInfo.OfflineData);
            Patch_AvailableTouchTypes_to_SelectedTouchScreenView(rmInfo.OfflineData, IsGxp(rmInfo.LastServiceVersion));
            rmInfo.OfflineData.AutoConnectionInformation = new List<AutoConnectInformation>();
            // Overwrites any value already present with the default; UpgradeWithDefaults can
            // replace it with the current device's value.
            rmInfo.OfflineData.VisunetCCSettings.MaxClockSkewMinutes = MAX_CLOCK_SKEW_DEFAULT;
        }

        public override void UpgradeWithDefaults(ref DeviceOfflineModel savedOldRMInfo, DeviceOfflineModel currentRMInfo)
        {
            base.UpgradeWithDefaults(ref savedOldRMInfo, currentRMInfo);

            // If the current model, its OfflineData or its settings are missing, the saved model
            // keeps whatever MaxClockSkewMinutes it already had.
            if (currentRMInfo?.OfflineData?.VisunetCCSettings != null)
            {
                savedOldRMInfo.OfflineData.VisunetCCSettings.MaxClockSkewMinutes = currentRMInfo.OfflineData.VisunetCCSettings.MaxClockSkewMinutes;
            }
        }

        protected override void Downgrade(ref DeviceOfflineModel rmInfo)
        {
            if (rmInfo.OfflineData.GlobalSettings?.AvailableTouchTypes != null)
            {
                rmInfo.OfflineData.GlobalSettings.AvailableTouchTypes = null;
            }

            Patch_AvailableProfileTypes2_to_AvailableProfileTypes(rmInfo.OfflineData);
        }

        public override void GetUpgradeChangeLog(ref List<string> changeLog)
        {
            changeLog.Add("Added: VisuNetCC Settings MaxClockSkewMinutes");
        }

        public override void GetDowngradeChangeLog(ref List<string> changeLog)
        {
            changeLog.Add("Removed: VisuNetCC Settings MaxClockSkewMinutes");
        }

        /// <summary>
        /// Each pair becomes one ProfileTypeInformation, with the license enum stored as its uint
        /// value. The source list is then emptied but left in place. A null source list is replaced
        /// by an empty one and yields an empty AvailableProfileTypes2.
        /// </summary>
        private void Patch_AvailableProfileTypes_to_AvailableProfileTypes2(RMShellInformation rmInfo)
        {
            rmInfo.AvailableProfileTypes2 = new List<ProfileTypeInformation>();

            if (rmInfo.AvailableProfileTypes == null)
            {
                rmInfo.AvailableProfileTypes = new List<KeyValuePair<ProfileInformation, LicenseInfoEnum>>();
                return;
            }

            foreach (KeyValuePair<ProfileInformation, LicenseInfoEnum> availableProfileType in rmInfo.AvailableProfileTypes)
            {
                var profile = availableProfileType.Key;
                var requiredLicense = availableProfileType.Value;

                var profileType = new ProfileTypeInformation
                {
                    Name = profile.Name,
                    Type = profile.Type,
                    RequiredLicense = (uint)requiredLicense,
                    SettingsXml = profile.SettingsXml
                };

                rmInfo.AvailableProfileTypes2.Add(profileType);
            }

            rmInfo.AvailableProfileTypes.Clear();
        }

        /// <summary>
        /// Reverse of the upgrade patch: the uint license is cast back to LicenseInfoEnum,
        /// AssemblyVersion is fixed at "1.1" and Guid is set to null. A null AvailableProfileTypes2
        /// leaves an empty keyed list, and a non-null one is emptied after copying.
        /// </summary>
        private void Patch_AvailableProfileTypes2_to_AvailableProfileTypes(RMShellInformation rmInfo)
        {
            rmInfo.AvailableProfileTypes = new List<KeyValuePair<ProfileInformation, LicenseInfoEnum>>();

            if (rmInfo.AvailableProfileTypes2 == null)
            {
                return;
            }

            foreach (ProfileTypeInformation availableProfileType in rmInfo.AvailableProfileTypes2)
            {
                rmInfo.AvailableProfileTypes.Add(new KeyValuePair<ProfileInformation, LicenseInfoEnum>(
                    new ProfileInformation { Name = availableProfileType.Name, Type = availableProfileType.Type, AssemblyVersion = "1.1", Guid = null, SettingsXml = availableProfileType.SettingsXml },
                    (LicenseInfoEnum)availableProfileType.RequiredLicense));
            }

            rmInfo.AvailableProfileTypes2.Clear();
        }

        private void Patch_AvailableTouchTypes_to_SelectedTouchScreenView(RMShellInformation rmInfo, bool isGxp)
        {
            rmInfo.GlobalSettings.AvailableTouchTypes = isGxp ? GetTouchScreensForGxp() : GetTouchScreensForNonGxps();
        }

        /// <summary>
        /// Exact string match: "1.1" counts as GXP, while "1.10", "1.1.0" or null do not.
        /// </summary>
        private static bool IsGxp(string version)
        {
            return version == "1.1";
        }

        /// <summary>
        /// Same entries as the non-GXP list plus a GXP entry. The ViewName values match the view
        /// strings used by the 1.0 to 1.1 converter.
        /// </summary>
        private TouchTypeInformation[] GetTouchScreensForGxp()
        {
            return new[]
            {
                new TouchTypeInformation { Name = "None", ViewName = "None" },
                new TouchTypeInformation { Name = "ELO", ViewName = "ELOTouchSettings" },
                new TouchTypeInformation { Name = "TSHARC", ViewName = "TSHARCTouchSettings" },
                new TouchTypeInformation { Name = "GXP", ViewName = "GXPTouchSettings" }
            };
        }

        private TouchTypeInformation[] GetTouchScreensForNonGxps()
        {
            return new[]
            {
                new TouchTypeInformation { Name = "None", ViewName = "None" },
                new TouchTypeInformation { Name = "ELO", ViewName = "ELOTouchSettings" },
                new TouchTypeInformation { Name = "TSHARC", ViewName = "TSHARCTouchSettings" }
            };
        }
    }
}
