/*
 * Converts between service versions 2.1 and 2.2: upgrading changes nothing, while downgrading
 * clears the Previs PIN hash and turns off PrevisEnableAtStart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VisuNetCC.Db.Models;
using VisuNetServiceContracts;

namespace VisuNetCC.Models.ServiceVersioning
{
    /// <summary>
    /// This class converts the RM_info data from BaseConverter version 2.1
    /// to version 2.2
    /// </summary>
    public class ConverterForServiceVersion21To22 : ConverterForServiceVersionBase
    {
        public override Version ConvertsFromVersion => new Version("2.1");

        public override Version ConvertsToVersion => new Version("2.2");

        protected override void Downgrade(ref DeviceOfflineModel rmInfo)
        {
            rmInfo.OfflineData.GlobalSettings.PrevisPinHash = null;
            rmInfo.OfflineData.GlobalSettings.PrevisEnableAtStart = false;
        }

        protected override void Upgrade(ref DeviceOfflineModel rmInfo)
        {
        }

        public override void GetDowngradeChangeLog(ref List<string> changeLog)
        {
            // Runs the base implementation first, then appends this version's removal note.
            base.GetDowngradeChangeLog(ref changeLog);
            changeLog.Add("Removed: Previs PIN settings");
        }
    }
}
