/*
 * Moves stored offline settings between service versions 3.2 and 3.3 for the option to disable the
 * selected touchscreen. Both directions set that option to false. UpgradeWithDefaults takes the
 * current model's value instead, and falls back to false when the model or any object on the way
 * is null.
 */
using System;
using System.Collections.Generic;
using VisuNetCC.Db.Models;

namespace VisuNetCC.Models.ServiceVersioning
{
    public class ConverterForServiceVersion32To33 : ConverterForServiceVersionBase
    {
        public override Version ConvertsFromVersion => new Version("3.2");
        public override Version ConvertsToVersion => new Version("3.3");

        /// <summary>
        /// WARNING: rmInfo already is a deep copy
        /// </summary>
        /// <param name="rmInfo"></param>
        protected override void Downgrade(ref DeviceOfflineModel rmInfo)
        {
            // Downgrade and Upgrade write the same value, so whatever was stored, the option is
            // off after either conversion.
            rmInfo.OfflineData.GlobalSettings.DisableSelectedTouchscreen = false;
        }

        /// <summary>
        /// WARNING: rmInfo already is a deep copy
        /// </summary>
        /// <param name="rmInfo"></param>
        protected override void Upgrade(ref DeviceOfflineModel rmInfo)
        {
            rmInfo.OfflineData.GlobalSettings.DisableSelectedTouchscreen = false;
        }

        public override void UpgradeWithDefaults(ref DeviceOfflineModel savedOldRMInfo, DeviceOfflineModel currentRMInfo)
        {
            base.UpgradeWithDefaults(ref savedOldRMInfo, currentRMInfo);

            savedOldRMInfo.OfflineData.GlobalSettings.DisableSelectedTouchscreen = currentRMInfo?.OfflineData?.GlobalSettings?.DisableSelectedTouchscreen ?? false;
        }
        public override void GetUpgradeChangeLog(ref List<string> changeLog)
        {
            // One line per direction, matching the single setting this step handles.
            changeLog.Add("Added: Option to Disable the selected Touchscreen");
        }

        public override void GetDowngradeChangeLog(ref List<string> changeLog)
        {
            changeLog.Add("Removed: Option to Disable the selected Touchscreen");
        }
    }
}
