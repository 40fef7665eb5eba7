/*
 * Links service versions 3.0 and 3.1 in the conversion chain without changing any data. Downgrade
 * and Upgrade are empty, so the base class only stamps UpdatedServiceVersion, and
 * UpgradeWithDefaults only copies profile types from the current model.
 */
using System;
using System.Collections.Generic;
using VisuNetCC.Db.Models;

namespace VisuNetCC.Models.ServiceVersioning
{
	public class ConverterForServiceVersion30To31 : ConverterForServiceVersionBase
	{
		public override Version ConvertsFromVersion
		{
			get { return new Version("3.0"); }
		}

		public override Version ConvertsToVersion
		{
			get { return new Version("3.1"); }
		}
		 
		protected override void Downgrade(ref DeviceOfflineModel rmInfo)
		{
		}

        protected override void Upgrade(ref DeviceOfflineModel rmInfo)
        {
		}

        public override void UpgradeWithDefaults(ref DeviceOfflineModel savedOldRMInfo, DeviceOfflineModel currentRMInfo)
        {
            base.UpgradeWithDefaults(ref savedOldRMInfo, currentRMInfo);
        }

        /// <summary>
        /// This step contributes no change-log entries.
        /// </summary>
        public override void GetUpgradeChangeLog(ref List<string> changeLog)
        {
	    }

	    public override void GetDowngradeChangeLog(ref List<string> changeLog)
	    {
	    }
	}
}
