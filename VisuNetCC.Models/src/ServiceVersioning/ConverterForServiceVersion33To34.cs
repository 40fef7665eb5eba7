/*
 * Steps stored offline settings between service versions 3.3 and 3.4 with no setting changes. The
 * base still stamps the version on upload and project conversions, and still copies the profile
 * type lists in UpgradeWithDefaults.
 */
using System;
using System.Collections.Generic;
using VisuNetCC.Db.Models;

namespace VisuNetCC.Models.ServiceVersioning
{
    public class ConverterForServiceVersion33To34 : ConverterForServiceVersionBase
    {
        public override Version ConvertsFromVersion => new Version("3.3");
        public override Version ConvertsToVersion => new Version("3.4");

        /// <summary>
        /// WARNING: rmInfo already is a deep copy
        /// </summary>
        /// <param name="rmInfo"></param>
        protected override void Downgrade(ref DeviceOfflineModel rmInfo)
        {
        }

        /// <summary>
        /// WARNING: rmInfo already is a deep copy
        /// </summary>
        /// <param name="rmInfo"></param>
        protected override void Upgrade(ref DeviceOfflineModel rmInfo)
        {
        }

        public override void UpgradeWithDefaults(ref DeviceOfflineModel savedOldRMInfo, DeviceOfflineModel currentRMInfo)
        {
            // Only the base behaviour runs: the empty Upgrade, then the profile type copy.
            base.UpgradeWithDefaults(ref savedOldRMInfo, currentRMInfo);
        }
        /// <summary>
        /// No entries, so this step leaves the change log as it was.
        /// </summary>
        public override void GetUpgradeChangeLog(ref List<string> changeLog)
        {
        }

        public override void GetDowngradeChangeLog(ref List<string> changeLog)
        {
        }
    }
}
