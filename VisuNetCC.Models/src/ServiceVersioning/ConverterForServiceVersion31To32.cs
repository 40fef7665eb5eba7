/*
 * Moves stored offline settings between service versions 3.1 and 3.2 by adding or removing the
 * RFID reader settings. Upgrade and Downgrade both reset the reader to an empty selection and an
 * empty reader array. UpgradeWithDefaults then replaces these with the current model's values when
 * present. The change log methods add one line each.
 */
using System;
using System.Collections.Generic;
using VisuNetCC.Db.Models;
using VisuNetServiceContracts;

namespace VisuNetCC.Models.ServiceVersioning
{
    public class ConverterForServiceVersion31To32 : ConverterForServiceVersionBase
    {
        public override Version ConvertsFromVersion => new Version("3.1");
        public override Version ConvertsToVersion => new Version("3.2");

        /// <summary>
        /// WARNING: rmInfo already is a deep copy
        /// </summary>
        /// <param name="rmInfo"></param>
        protected override void Downgrade(ref DeviceOfflineModel rmInfo)
        {
            // An empty string and a zero-length array are stored rather than null, so both fields
            // are non-null after either conversion.
            rmInfo.OfflineData.GlobalSettings.SelectedRfidReader = string.Empty;
            rmInfo.OfflineData.GlobalSettings.AvailableRfidReader = new RfidTypeInformation[] { };
        }

        /// <summary>
        /// WARNING: rmInfo already is a deep copy
        /// </summary>
        /// <param name="rmInfo"></param>
        protected override void Upgrade(ref DeviceOfflineModel rmInfo)
        {
            // RFID Reader
            rmInfo.OfflineData.GlobalSettings.SelectedRfidReader = string.Empty;
            rmInfo.OfflineData.GlobalSettings.AvailableRfidReader = new RfidTypeInformation[] { };            
        }

        public override void UpgradeWithDefaults(ref DeviceOfflineModel savedOldRMInfo, DeviceOfflineModel currentRMInfo)
        {
            base.UpgradeWithDefaults(ref savedOldRMInfo, currentRMInfo);

            // will be filled into the downloadable rm shell
            savedOldRMInfo.OfflineData.GlobalSettings.SelectedRfidReader = currentRMInfo?.OfflineData?.GlobalSettings?.SelectedRfidReader ?? string.Empty;
            // The current model's array is assigned as is, so both models refer to the same array
            // instance. A null anywhere in the chain falls back to an empty array.
            savedOldRMInfo.OfflineData.GlobalSettings.AvailableRfidReader = currentRMInfo?.OfflineData?.GlobalSettings?.AvailableRfidReader ?? new RfidTypeInformation[] { };
        }        
        public override void GetUpgradeChangeLog(ref List<string> changeLog)
        {
            // RFID Reader
            changeLog.Add("Added: RFID Reader settings");
        }

        public override void GetDowngradeChangeLog(ref List<string> changeLog)
        {
            // RFID Reader
            changeLog.Add("Removed: RFID Reader settings");
        }
    }
}
