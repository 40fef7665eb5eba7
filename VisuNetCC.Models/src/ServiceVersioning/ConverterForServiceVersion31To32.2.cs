/*
 * Converts the offline model between service versions 3.1 and 3.2, which differ in the RFID reader
 * settings. Both directions clear the selected reader and the list of available readers, and
 * UpgradeWithDefaults then fills them from the current model.
 */
using System;
using System.Collections.Generic;
using VisuNetCC.Db.Models;
using VisuNetServiceContracts;

namespace VisuNetCC.Models.ServiceVersioning
{
	public class ConverterForServiceVersion31To32 : ConverterForServiceVersionBase
	{
		public override Version ConvertsFromVersion
		{
			get { return new Version("3.1"); }
		}

		public override Version ConvertsToVersion
		{
			get { return new Version("3.2"); }
		}
		 
		protected override void Downgrade(ref DeviceOfflineModel rmInfo)
		{
			rmInfo.OfflineData.GlobalSettings.SelectedRfidReader = string.Empty;
			rmInfo.OfflineData.GlobalSettings.AvailableRfidReader = new RfidTypeInformation[] { };
		}

        protected override void Upgrade(ref DeviceOfflineModel rmInfo)
        {
			// An empty string and an empty array rather than null, so a plain upgrade leaves both
			// fields non-null and empty.
			rmInfo.OfflineData.GlobalSettings.SelectedRfidReader = string.Empty;
			rmInfo.OfflineData.GlobalSettings.AvailableRfidReader = new RfidTypeInformation[] {};

		}

		/// <copydocfrom cref="ConverterForServiceVersionBase.UpgradeWithDefaults(ref DeviceOfflineModel, DeviceOfflineModel)"/>
		public override void UpgradeWithDefaults(ref DeviceOfflineModel savedOldRMInfo, DeviceOfflineModel currentRMInfo)
        {
            base.UpgradeWithDefaults(ref savedOldRMInfo, currentRMInfo);
			// Runs after the base call has cleared both fields. Each field takes the current
			// model's value, or stays empty when currentRMInfo, its OfflineData or its
			// GlobalSettings is missing, or when the value is null.
			savedOldRMInfo.OfflineData.GlobalSettings.SelectedRfidReader = currentRMInfo?.OfflineData?.GlobalSettings?.SelectedRfidReader ?? string.Empty;
			savedOldRMInfo.OfflineData.GlobalSettings.AvailableRfidReader = currentRMInfo?.OfflineData?.GlobalSettings?.AvailableRfidReader ?? new RfidTypeInformation[] { };
		}

		/// <copydocfrom cref="ConverterForServiceVersionBase.GetUpgradeChangeLog"/>
		public override void GetUpgradeChangeLog(ref List<string> changeLog)
        {
            // Paired with the "Removed" entry in GetDowngradeChangeLog; GetChangeLog picks one or
            // the other depending on whether the target version is lower.
            changeLog.Add("Added: RFID Reader settings");
        }

		/// <copydocfrom cref="ConverterForServiceVersionBase.GetDowngradeChangeLog"/>
		public override void GetDowngradeChangeLog(ref List<string> changeLog)
		{
			changeLog.Add("Removed: RFID Reader settings");
		}
	}
}
