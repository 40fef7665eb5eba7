/*
 * Moves a device's stored offline settings between service versions 2.4 and 2.5. Upgrade gives the
 * model a fresh, empty theme. Downgrade empties the theme too, and turns auto logout on for both
 * administrator and engineer with a 5 minute idle time. UpgradeWithDefaults lets the base run
 * Upgrade and copy the profile type lists, then takes the four auto-logout values from the current
 * model and empties the theme again. The change log methods append one line per feature to the
 * caller's list.
 */
using System;
using System.Collections.Generic;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Models.ServiceVersioning
{
    public class ConverterForServiceVersion24To25 : ConverterForServiceVersionBase
    {
        public override Version ConvertsFromVersion => new Version("2.4");

        public override Version ConvertsToVersion => new Version("2.5");


        protected override void Downgrade(ref DeviceOfflineModel rmInfo)
        {
            // Remove Auto Logout Feature
            rmInfo.OfflineData.SecuritySettings.IsAutoLogoutAdministratorEnabled = true;
            // Both roles get the same fixed values, so any stored idle time, such as 30, becomes 5
            // after a downgrade.
            rmInfo.OfflineData.SecuritySettings.IsAutoLogoutEngineerEnabled = true;
            rmInfo.OfflineData.SecuritySettings.AutoLogoutAdministratorIdleMinutes = 5;
            rmInfo.OfflineData.SecuritySettings.AutoLogoutEngineerIdleMinutes = 5;

            // Remove Theme Information
            rmInfo.OfflineData.Theme = new VisuNetServiceContracts.ThemeDataContract();
            // New list instances are assigned, so the model shares no list with the contract it
            // held before, and the selected names are empty strings, not null.
            rmInfo.OfflineData.Theme.AvailableLogos = new List<string>();
            rmInfo.OfflineData.Theme.AvailableWallpapers = new List<string>();
            rmInfo.OfflineData.Theme.SelectedLogo = string.Empty;
            rmInfo.OfflineData.Theme.SelectedWallpaper = string.Empty;
        }

        protected override void Upgrade(ref DeviceOfflineModel rmInfo)
        {
            // Initialize Theme Information
            rmInfo.OfflineData.Theme = new VisuNetServiceContracts.ThemeDataContract();
            rmInfo.OfflineData.Theme.AvailableLogos = new List<string>();
            rmInfo.OfflineData.Theme.AvailableWallpapers = new List<string>();
            rmInfo.OfflineData.Theme.SelectedLogo = string.Empty;
            rmInfo.OfflineData.Theme.SelectedWallpaper = string.Empty;
        }

        public override void UpgradeWithDefaults(ref DeviceOfflineModel savedOldRMInfo, DeviceOfflineModel currentRMInfo)
        {
            // The base call runs Upgrade on savedOldRMInfo first, so the theme is already empty
            // before the assignments below.
            base.UpgradeWithDefaults(ref savedOldRMInfo, currentRMInfo);

            // rm shell can automatically logout administrator  (false/true)
            savedOldRMInfo.OfflineData.SecuritySettings.IsAutoLogoutAdministratorEnabled = currentRMInfo.OfflineData.SecuritySettings.IsAutoLogoutAdministratorEnabled;

            // rm shell can automatically logout engineer (false/true)
            savedOldRMInfo.OfflineData.SecuritySettings.IsAutoLogoutEngineerEnabled = currentRMInfo.OfflineData.SecuritySettings.IsAutoLogoutEngineerEnabled;

            // auto logout timeout administrator
            savedOldRMInfo.OfflineData.SecuritySettings.AutoLogoutAdministratorIdleMinutes = currentRMInfo.OfflineData.SecuritySettings.AutoLogoutAdministratorIdleMinutes;

            // auto logout timeout engineer
            savedOldRMInfo.OfflineData.SecuritySettings.AutoLogoutEngineerIdleMinutes = currentRMInfo.OfflineData.SecuritySettings.AutoLogoutEngineerIdleMinutes;

            // The security values above dereference currentRMInfo without null checks, so it and
            // its OfflineData and SecuritySettings must be non-null here. The theme is never taken
            // from currentRMInfo and always ends with empty lists and selections.
            savedOldRMInfo.OfflineData.Theme = new VisuNetServiceContracts.ThemeDataContract();
            savedOldRMInfo.OfflineData.Theme.AvailableLogos = new List<string>();
            savedOldRMInfo.OfflineData.Theme.AvailableWallpapers = new List<string>();
            savedOldRMInfo.OfflineData.Theme.SelectedLogo = string.Empty;
            savedOldRMInfo.OfflineData.Theme.SelectedWallpaper = string.Empty;
        }

        public override void GetUpgradeChangeLog(ref List<string> changeLog)
        {
            // Entries are appended to the caller's list in this order, and nothing already in it
            // is removed.
            changeLog.Add("Added: Option to Auto Logout the user");
            changeLog.Add("Added: Custom Wallpaper and Logo");
        }

        public override void GetDowngradeChangeLog(ref List<string> changeLog)
        {
            changeLog.Add("Removed: Option to Auto Logout the user");
            changeLog.Add("Removed: Custom Wallpaper and Logo");
        }
    }
}
