/*
 * Converts a device's offline model between service versions 2.4 and 2.5, one step in the chain
 * that ServiceVersionConverter runs in version order. Both directions reset Theme to an empty
 * ThemeDataContract. Going down also writes fixed auto-logout settings, while upgrading with
 * defaults copies those settings from the current model. The base class calls Downgrade or Upgrade
 * and then stamps UpdatedServiceVersion, so these methods only touch the settings that differ
 * between the two versions.
 */
using System.Collections.Generic;
using VisuNetCC.Db.Models;
using VisuNetServiceContracts;

namespace VisuNetCC.Models.ServiceVersioning
{
    public class ConverterForServiceVersion24To25 : ConverterForServiceVersionBase
    {
        public override System.Version ConvertsFromVersion
        {
            // ServiceVersionConverter sorts and filters converters on this pair, so 2.4 and 2.5
            // decide which conversions include this step.
            get { return new System.Version("2.4"); }
        }

        public override System.Version ConvertsToVersion
        {
            get { return new System.Version("2.5"); }
        }

        /// <copydocfrom cref="ConverterForServiceVersionBase.Downgrade(ref DeviceOfflineModel)"/>
        protected override void Downgrade(ref DeviceOfflineModel rmInfo)
        {
			// Added Option to Auto Logout the user
			rmInfo.OfflineData.SecuritySettings.IsAutoLogoutAdministratorEnabled = true;
			rmInfo.OfflineData.SecuritySettings.IsAutoLogoutEngineerEnabled = true;
			// Both administrator and engineer get a 5-minute idle value here; UpgradeWithDefaults
			// takes these four values from the current model instead.
			rmInfo.OfflineData.SecuritySettings.AutoLogoutAdministratorIdleMinutes = 5;
			rmInfo.OfflineData.SecuritySettings.AutoLogoutEngineerIdleMinutes = 5;

			// Added Custom Wallpaper and Logo
			rmInfo.OfflineData.Theme = new ThemeDataContract();
			// A fresh Theme with empty lists and empty selections, so the converted model carries
			// no logo or wallpaper choice and no null lists.
			rmInfo.OfflineData.Theme.AvailableLogos = new List<string>();
			rmInfo.OfflineData.Theme.AvailableWallpapers = new List<string>();
			rmInfo.OfflineData.Theme.SelectedLogo = string.Empty;
			rmInfo.OfflineData.Theme.SelectedWallpaper = string.Empty;

		}

        /// <copydocfrom cref="ConverterForServiceVersionBase.Upgrade(ref DeviceOfflineModel)"/>
        protected override void Upgrade(ref DeviceOfflineModel rmInfo)
        {
			// Added Custom Wallpaper and Logo
			rmInfo.OfflineData.Theme = new ThemeDataContract();
			rmInfo.OfflineData.Theme.AvailableLogos = new List<string>();
			rmInfo.OfflineData.Theme.AvailableWallpapers = new List<string>();
			rmInfo.OfflineData.Theme.SelectedLogo = string.Empty;
			rmInfo.OfflineData.Theme.SelectedWallpaper = string.Empty;
		}

        /// <copydocfrom cref="ConverterForServiceVersionBase.UpgradeWithDefaults(ref DeviceOfflineModel, DeviceOfflineModel)"/>
        public override void UpgradeWithDefaults(ref DeviceOfflineModel savedOldRMInfo, DeviceOfflineModel currentRMInfo)
        {
            // Runs Upgrade and copies the profile types first, so the assignments below overwrite
            // whatever that set. currentRMInfo, its OfflineData and its SecuritySettings are
            // dereferenced without null checks, so a null anywhere in that chain throws
            // NullReferenceException.
            base.UpgradeWithDefaults(ref savedOldRMInfo, currentRMInfo);

			// Added Option to Auto Logout the user
			savedOldRMInfo.OfflineData.SecuritySettings.IsAutoLogoutAdministratorEnabled = currentRMInfo.OfflineData.SecuritySettings.IsAutoLogoutAdministratorEnabled;
			savedOldRMInfo.OfflineData.SecuritySettings.IsAutoLogoutEngineerEnabled = currentRMInfo.OfflineData.SecuritySettings.IsAutoLogoutEngineerEnabled;
			savedOldRMInfo.OfflineData.SecuritySettings.AutoLogoutAdministratorIdleMinutes = currentRMInfo.OfflineData.SecuritySettings.AutoLogoutAdministratorIdleMinutes;
			savedOldRMInfo.OfflineData.SecuritySettings.AutoLogoutEngineerIdleMinutes = currentRMInfo.OfflineData.SecuritySettings.AutoLogoutEngineerIdleMinutes;

            // Added Custom Wallpaper and Logo
            savedOldRMInfo.OfflineData.Theme = new ThemeDataContract();
            // The theme is rebuilt empty again after Upgrade, so logos and wallpapers in
            // currentRMInfo are not carried over.
            savedOldRMInfo.OfflineData.Theme.AvailableLogos = new List<string>();
            savedOldRMInfo.OfflineData.Theme.AvailableWallpapers = new List<string>();
            savedOldRMInfo.OfflineData.Theme.SelectedLogo = string.Empty;
            savedOldRMInfo.OfflineData.Theme.SelectedWallpaper = string.Empty;
        }

		/// <copydocfrom cref="ConverterForServiceVersionBase.GetUpgradeChangeLog"/>
		public override void GetUpgradeChangeLog(ref List<string> changeLog)
        {
			// Entries are appended in order, and GetChangeLog collects them from each converter in
			// the chosen range.
			changeLog.Add("Added: Option to Auto Logout the user");
			changeLog.Add("Added: Custom Wallpaper and Logo");
		}

		/// <copydocfrom cref="ConverterForServiceVersionBase.GetDowngradeChangeLog"/>
		public override void GetDowngradeChangeLog(ref List<string> changeLog)
		{
			changeLog.Add("Removed: Option to Auto Logout the user");
			changeLog.Add("Removed: Custom Wallpaper and Logo");
		}
	}
}
