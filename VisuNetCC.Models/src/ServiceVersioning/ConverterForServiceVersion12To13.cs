/*
 * Converts between service versions 1.2 and 1.3, where the only change is the network adapter
 * settings. Upgrade and Downgrade leave the model untouched. UpgradeWithDefaults instead takes
 * NetworkAdapterInfo from the current device model after the base step, and the change-log methods
 * report the setting as added or removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VisuNetCC.Db.Models;
using VisuNetServiceContracts;

namespace VisuNetCC.Models.ServiceVersioning
{
    /// <summary>
    /// This class converts the RM_info data from BaseConverter version 1.2
    /// to version 1.3"/>
    /// </summary>
    public class ConverterForServiceVersion12To13 : ConverterForServiceVersionBase
    {
        public override Version ConvertsFromVersion => new Version("1.2");

        public override Version ConvertsToVersion => new Version("1.3");

        protected override void Upgrade(ref DeviceOfflineModel rmInfo)
        {
        }

        protected override void Downgrade(ref DeviceOfflineModel rmInfo)
        {
        }

        public override void UpgradeWithDefaults(ref DeviceOfflineModel savedOldRMInfo, DeviceOfflineModel currentRMInfo)
        {
            base.UpgradeWithDefaults(ref savedOldRMInfo, currentRMInfo);
            // currentRMInfo and its OfflineData must be non-null here; the saved model's
            // NetworkAdapterInfo is replaced by the current model's value.
            savedOldRMInfo.OfflineData.NetworkAdapterInfo = currentRMInfo.OfflineData.NetworkAdapterInfo;

        }

        public override void GetUpgradeChangeLog(ref List<string> changeLog)
        {
            changeLog.Add("Added: Network Adapter Settings");
        }

        public override void GetDowngradeChangeLog(ref List<string> changeLog)
        {
            changeLog.Add("Removed: Network Adapter Settings");
        }
    }
}
