/*
 * Converts between service versions 2.3 and 2.4, which add four global settings: hiding the IP
 * address from the About tile, hiding system tools and the wedge app from the operator, and using
 * TabTip as the on-screen keyboard. Upgrade leaves the model unchanged. UpgradeWithDefaults copies
 * all four settings from the current device model after the base step. Downgrade sets them to
 * null, and the change-log methods list one line per setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VisuNetCC.Db.Models;
using VisuNetServiceContracts;

namespace VisuNetCC.Models.ServiceVersioning
{
    public class ConverterForServiceVersion23To24: ConverterForServiceVersionBase
    {
        public override Version ConvertsFromVersion => new Version("2.3");

        public override Version ConvertsToVersion => new Version("2.4");

        protected override void Downgrade(ref DeviceOfflineModel rmInfo)
        {
            // Each setting is nulled rather than set to false, so the downgraded model holds no
            // value for it at all.
            rmInfo.OfflineData.GlobalSettings.HideIpAddressFromAboutTile = null;
            rmInfo.OfflineData.GlobalSettings.HideSystemToolsFromOperator = null;
            rmInfo.OfflineData.GlobalSettings.HideWedgeAppFromOperator = null;
            rmInfo.OfflineData.GlobalSettings.UseTabTipAsOsk = null;
        }

        protected override void Upgrade(ref DeviceOfflineModel rmInfo)
        {
        }

        public override void UpgradeWithDefaults(ref DeviceOfflineModel savedOldRMInfo, DeviceOfflineModel currentRMInfo)
        {
            base.UpgradeWithDefaults(ref savedOldRMInfo, currentRMInfo);
            // GlobalSettings must be non-null on both models.
            savedOldRMInfo.OfflineData.GlobalSettings.HideIpAddressFromAboutTile = currentRMInfo.OfflineData.GlobalSettings.HideIpAddressFromAboutTile;
            savedOldRMInfo.OfflineData.GlobalSettings.HideSystemToolsFromOperator = currentRMInfo.OfflineData.GlobalSettings.HideSystemToolsFromOperator;
            savedOldRMInfo.OfflineData.GlobalSettings.HideWedgeAppFromOperator = currentRMInfo.OfflineData.GlobalSettings.HideWedgeAppFromOperator;
            savedOldRMInfo.OfflineData.GlobalSettings.UseTabTipAsOsk = currentRMInfo.OfflineData.GlobalSettings.UseTabTipAsOsk;
        }

        public override void GetUpgradeChangeLog(ref List<string> changeLog)
        {
            changeLog.Add("Added: Option to Hide IP in About Tile");
            changeLog.Add("Added: Option to Hide System Tools from Operator");
            changeLog.Add("Added: Option to Hide Wedge App from Operator");
            changeLog.Add("Added: Option to select between On-Screen or Touch keyboard");
        }

        public override void GetDowngradeChangeLog(ref List<string> changeLog)
        {
            changeLog.Add("Removed: Option to Hide IP in About Tile");
            changeLog.Add("Removed: Option to Hide System Tools from Operator");
            changeLog.Add("Removed: Option to Hide Wedge App from Operator");
            changeLog.Add("Removed: Option to select between On-Screen or Touch keyboard");
        }
    }
}
