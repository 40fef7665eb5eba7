/*
 * Moves stored offline settings between service versions 3.4 and 3.5 for the Windows password
 * policy. Downgrade sets the policy to null, and Upgrade fills it from the Windows default
 * constant. UpgradeWithDefaults keeps the current model's policy when there is one. Each change
 * log method adds a single line.
 */
using System;
using System.Collections.Generic;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetServiceContracts.DataContracts;

namespace VisuNetCC.Models.ServiceVersioning
{
    public class ConverterForServiceVersion34To35 : ConverterForServiceVersionBase
    {
        public override Version ConvertsFromVersion => new Version("3.4");

        public override Version ConvertsToVersion => new Version("3.5");
        protected override void Downgrade(ref DeviceOfflineModel rmInfo)
        {
            // SecuritySettings
            rmInfo.OfflineData.SecuritySettings.PasswordPolicy = null;
        }

        /// <summary>
        /// Upgrade assigns the result of DataContractCopier.GetDeepCopy for
        /// Constants.WindowsDefault instead of the constant object itself.
        /// </summary>
        protected override void Upgrade(ref DeviceOfflineModel rmInfo)
        {
            // SecuritySettings
            rmInfo.OfflineData.SecuritySettings.PasswordPolicy = DataContractCopier.GetDeepCopy<PasswordPolicyDataContract>(Constants.WindowsDefault);
        }

        public override void UpgradeWithDefaults(ref DeviceOfflineModel savedOldRMInfo, DeviceOfflineModel currentRMInfo)
        {
            base.UpgradeWithDefaults(ref savedOldRMInfo, currentRMInfo);

            // A non-null current policy is assigned by reference, so both models share that
            // object. Only when it is null does the Windows default copy apply.
            savedOldRMInfo.OfflineData.SecuritySettings.PasswordPolicy = currentRMInfo?.OfflineData?.SecuritySettings?.PasswordPolicy ?? DataContractCopier.GetDeepCopy<PasswordPolicyDataContract>(Constants.WindowsDefault);
        }

        public override void GetUpgradeChangeLog(ref List<string> changeLog)
        {
            changeLog.Add("Added: RM Shell 6.3 compatibility with Windows Password Policy Settings.");
        }

        public override void GetDowngradeChangeLog(ref List<string> changeLog)
        {
            changeLog.Add("Removed: RM Shell 6.3 compatibility with Windows Password Policy Settings.");
        }
    }
}
