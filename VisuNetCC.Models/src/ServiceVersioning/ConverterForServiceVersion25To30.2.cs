/*
 * Converts the offline model between service versions 2.5 and 3.0. Upgrading derives
 * UseDefaultCertificate from the stored certificate path and sets fixed values for the credential
 * cache and two global settings. Downgrading rebuilds CertificatePath from that flag.
 * UpgradeWithDefaults lets the base run Upgrade, then replaces those values with the ones from
 * currentRMInfo, falling back to fixed defaults where the current model lacks them.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using VisuNetCC.Db.Models;

namespace VisuNetCC.Models.ServiceVersioning
{
	public class ConverterForServiceVersion25To30 : ConverterForServiceVersionBase
	{
		public override Version ConvertsFromVersion
		{
			get { return new Version("2.5"); }
		}

		public override Version ConvertsToVersion
		{
			get { return new Version("3.0"); }
		}
		 
		protected override void Downgrade(ref DeviceOfflineModel rmInfo)
		{
		    // MaxClockSkewMinutes will be always 5, so no need for downgrade

		    if (rmInfo.OfflineData.SecureTunnelServerInformation.UseDefaultCertificate == true)
            {
                // When the flag is true the path becomes DefaultCertificatePath; any other flag
                // value leaves an empty path.
                rmInfo.OfflineData.SecureTunnelServerInformation.CertificatePath = rmInfo.OfflineData.SecureTunnelServerInformation.DefaultCertificatePath;
            }
            else
            {
                rmInfo.OfflineData.SecureTunnelServerInformation.CertificatePath = string.Empty;
            }
        }

        protected override void Upgrade(ref DeviceOfflineModel rmInfo)
        {
            // True only for a non-empty path that matches DefaultCertificatePath ignoring case:
            // "A.pfx" against "a.PFX" gives true, while an empty path gives false even when the
            // default is empty too.
            rmInfo.OfflineData.SecureTunnelServerInformation.UseDefaultCertificate = (!String.IsNullOrEmpty(rmInfo.OfflineData.SecureTunnelServerInformation.CertificatePath) &&
                String.Equals(rmInfo.OfflineData.SecureTunnelServerInformation.CertificatePath, rmInfo.OfflineData.SecureTunnelServerInformation.DefaultCertificatePath, StringComparison.OrdinalIgnoreCase));
            // UpgradeWithDefaults overwrites these three values after its base call, so they only
            // stand when Upgrade runs through UpdateRmShellInformationForProject.
            rmInfo.OfflineData.VisunetCCSettings.CredentialCacheExpiration = 600;
            rmInfo.OfflineData.GlobalSettings.EnablePowerButtonLogoutWindowsUser = true;
            rmInfo.OfflineData.GlobalSettings.EnableGlobalTaskBar = true;
        }

        public override void UpgradeWithDefaults(ref DeviceOfflineModel savedOldRMInfo, DeviceOfflineModel currentRMInfo)
        {
            base.UpgradeWithDefaults(ref savedOldRMInfo, currentRMInfo);
            // There is no fallback here: a missing current model or settings object sets this
            // value and the next one to null instead of keeping what Upgrade wrote.
            savedOldRMInfo.OfflineData.GlobalSettings.EnablePowerButtonLogoutWindowsUser = currentRMInfo?.OfflineData?.GlobalSettings?.EnablePowerButtonLogoutWindowsUser;
            savedOldRMInfo.OfflineData.GlobalSettings.EnableGlobalTaskBar = currentRMInfo?.OfflineData?.GlobalSettings?.EnableGlobalTaskBar;
            savedOldRMInfo.OfflineData.VisunetCCSettings.CertificateThumbprint = currentRMInfo?.OfflineData?.VisunetCCSettings?.CertificateThumbprint;
            // Each fallback applies only when the null-conditional chain yields null, that is,
            // when the current model, its OfflineData or its VisunetCCSettings is missing, or the
            // value itself is null.
            savedOldRMInfo.OfflineData.VisunetCCSettings.UseDefaultCertificate = currentRMInfo?.OfflineData?.VisunetCCSettings?.UseDefaultCertificate ?? true;
            savedOldRMInfo.OfflineData.VisunetCCSettings.CertificateStoreLocation = currentRMInfo?.OfflineData?.VisunetCCSettings?.CertificateStoreLocation ?? StoreLocation.LocalMachine;
            savedOldRMInfo.OfflineData.VisunetCCSettings.CertificateStoreName = currentRMInfo?.OfflineData?.VisunetCCSettings?.CertificateStoreName ?? StoreName.AddressBook;
            savedOldRMInfo.OfflineData.VisunetCCSettings.CredentialCacheExpiration = currentRMInfo?.OfflineData?.VisunetCCSettings?.CredentialCacheExpiration ?? 10;
        }

        /// <summary>
        /// Adds nothing, so GetChangeLog reports no entries for this step.
        /// </summary>
        public override void GetUpgradeChangeLog(ref List<string> changeLog)
        {
	    }

	    public override void GetDowngradeChangeLog(ref List<string> changeLog)
	    {
	    }
	}
}
