/*
 * Converts between service versions 2.2 and 2.3, which add a factory reset password with its salt
 * and an image description. Upgrade changes nothing. UpgradeWithDefaults copies these three values
 * from the current device model, and Downgrade blanks them.
 */
using System;
using System.Collections.Generic;
using VisuNetCC.Db.Models;
using VisuNetServiceContracts;

namespace VisuNetCC.Models.ServiceVersioning
{
    public class ConverterForServiceVersion22To23: ConverterForServiceVersionBase
    {
        public override Version ConvertsFromVersion => new Version("2.2");

        public override Version ConvertsToVersion => new Version("2.3");

        protected override void Downgrade(ref DeviceOfflineModel rmInfo)
        {
            // The values are set to empty strings rather than null, so a downgraded model holds
            // empty text for them.
            rmInfo.OfflineData.SecuritySettings.FactoryResetSalt = string.Empty;
            rmInfo.OfflineData.SecuritySettings.FactoryResetPassword = string.Empty;
            rmInfo.OfflineData.ImageDescription = string.Empty;
        }

        protected override void Upgrade(ref DeviceOfflineModel rmInfo)
        {
        }

        public override void UpgradeWithDefaults(ref DeviceOfflineModel savedOldRMInfo, DeviceOfflineModel currentRMInfo)
        {
            base.UpgradeWithDefaults(ref savedOldRMInfo, currentRMInfo);
            // SecuritySettings must be non-null on both models. Salt and password are taken
            // together from the same model, so the stored password stays paired with its own salt.
            savedOldRMInfo.OfflineData.SecuritySettings.FactoryResetSalt = currentRMInfo.OfflineData.SecuritySettings.FactoryResetSalt;
            savedOldRMInfo.OfflineData.SecuritySettings.FactoryResetPassword = currentRMInfo.OfflineData.SecuritySettings.FactoryResetPassword;
            savedOldRMInfo.OfflineData.ImageDescription = currentRMInfo.OfflineData.ImageDescription;
        }

        public override void GetUpgradeChangeLog(ref List<string> changeLog)
        {
            changeLog.Add("Added: Factory Reset Password Setting");
            changeLog.Add("Added: Image Description");
        }

        public override void GetDowngradeChangeLog(ref List<string> changeLog)
        {
            changeLog.Add("Removed: Factory Reset Password Setting");
            changeLog.Add("Removed: Image Description");
        }
    }
}
