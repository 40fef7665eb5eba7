/*
 * Moves stored offline settings between service versions 2.5 and 3.0, mostly around the secure
 * tunnel certificate. Upgrade derives UseDefaultCertificate from whether the stored path matches
 * the default path, sets a credential cache expiration of 600 and enables the power button and
 * global taskbar options. Downgrade turns the flag back into a path. UpgradeWithDefaults lets the
 * base run Upgrade, then overwrites the power, taskbar, certificate and credential cache values
 * from the current model, with fallbacks for some of them. Neither change log method adds entries.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using VisuNetCC.Db.Models;

namespace VisuNetCC.Models.ServiceVersioning
{
    public class ConverterForServiceVersion25To30 : ConverterForServiceVersionBase
    {
        public override Version ConvertsFromVersion => new Version("2.5");

        public override Version ConvertsToVersion => new Version("3.0");


        protected override void Downgrade(ref DeviceOfflineModel rmInfo)
        {
            // When the default certificate is in use, the path is set to the default path.
            // Otherwise it is cleared, so a custom path stored on the model does not survive a
            // downgrade.
            if (rmInfo.OfflineData.SecureTunnelServerInformation.UseDefaultCertificate)
            {
                rmInfo.OfflineData.SecureTunnelServerInformation.CertificatePath = rmInfo.OfflineData.SecureTunnelServerInformation.DefaultCertificatePath;
            }
            else
            {
                rmInfo.OfflineData.SecureTunnelServerInformation.CertificatePath = string.Empty;
            }
        }

        /// <summary>
        /// The flag is true only for a non-empty path equal to the default path ignoring case. A
        /// path of Cert.pfx with a default of cert.PFX gives true, while an empty path gives false
        /// even when the default path is empty too.
        /// </summary>
        protected override void Upgrade(ref DeviceOfflineModel rmInfo)
        {
            // enable use of default certificate  (true/false)
            rmInfo.OfflineData.SecureTunnelServerInformation.UseDefaultCertificate = !string.IsNullOrEmpty(rmInfo.OfflineData.SecureTunnelServerInformation.CertificatePath) && string.Equals(rmInfo.OfflineData.SecureTunnelServerInformation.CertificatePath, rmInfo.OfflineData.SecureTunnelServerInformation.DefaultCertificatePath, StringComparison.OrdinalIgnoreCase);

            // This 600 does not last in UpgradeWithDefaults, which runs Upgrade through the base
            // and then takes the current model's expiration, or 10 if that is missing.
            rmInfo.OfflineData.VisunetCCSettings.CredentialCacheExpiration = 600;

            /*
             * (Wyse) Possibility to power off device
             * (Wyse) Possibility to restart device
             * (Global Taskbar-Settings) Possibility to activate and deactivate Taskbar
             */
            rmInfo.OfflineData.GlobalSettings.EnablePowerButtonLogoutWindowsUser = true;
            rmInfo.OfflineData.GlobalSettings.EnableGlobalTaskBar = true;
        }

        public override void UpgradeWithDefaults(ref DeviceOfflineModel savedOldRMInfo, DeviceOfflineModel currentRMInfo)
        {
            base.UpgradeWithDefaults(ref savedOldRMInfo, currentRMInfo);
            /*
           * (Wyse) Possibility to power off device
           * (Wyse) Possibility to restart device
           * (Global Taskbar-Settings) Possibility to activate and deactivate Taskbar
           */
            savedOldRMInfo.OfflineData.GlobalSettings.EnablePowerButtonLogoutWindowsUser = currentRMInfo?.OfflineData?.GlobalSettings?.EnablePowerButtonLogoutWindowsUser;
            // These two take the current values with no fallback, so a missing current model or
            // GlobalSettings leaves them null rather than true.
            savedOldRMInfo.OfflineData.GlobalSettings.EnableGlobalTaskBar = currentRMInfo?.OfflineData?.GlobalSettings?.EnableGlobalTaskBar;

            // Certificates
            savedOldRMInfo.OfflineData.VisunetCCSettings.CertificateThumbprint = currentRMInfo?.OfflineData?.VisunetCCSettings?.CertificateThumbprint;
            // Missing current values fall back to using the default certificate, the LocalMachine
            // store and StoreName.AddressBook. The thumbprint has no fallback and may become null.
            savedOldRMInfo.OfflineData.VisunetCCSettings.UseDefaultCertificate = currentRMInfo?.OfflineData?.VisunetCCSettings?.UseDefaultCertificate ?? true;
            savedOldRMInfo.OfflineData.VisunetCCSettings.CertificateStoreLocation = currentRMInfo?.OfflineData?.VisunetCCSettings?.CertificateStoreLocation ?? StoreLocation.LocalMachine;
            savedOldRMInfo.OfflineData.VisunetCCSettings.CertificateStoreName = currentRMInfo?.OfflineData?.VisunetCCSettings?.CertificateStoreName ?? StoreName.AddressBook;

            // Cred Cache
            savedOldRMInfo.OfflineData.VisunetCCSettings.CredentialCacheExpiration = currentRMInfo?.OfflineData?.VisunetCCSettings?.CredentialCacheExpiration ?? 10;
        }
        
        /// <summary>
        /// Adds nothing, so this step contributes no lines to the change log.
        /// </summary>
        public override void GetUpgradeChangeLog(ref List<string> changeLog)
        {
        }

        public override void GetDowngradeChangeLog(ref List<string> changeLog)
        {
        }
    }
}
