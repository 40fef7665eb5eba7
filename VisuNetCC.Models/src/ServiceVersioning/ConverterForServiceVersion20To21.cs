/*
 * Converts the device offline model between service versions 2.0 and 2.1. The 2.1 side adds secure
 * tunnel server settings and a desktop sharing password, and names app types by long connection
 * type names instead of short names. Upgrade creates empty tunnel settings and password, stamps
 * profiles with the last service version, and renames app entries from short to long names.
 * Downgrade nulls the new settings and renames back. In both directions the apps and app-template
 * lists are rebuilt, keeping only entries of the recognised types. UpgradeWithDefaults takes the
 * new settings and both app lists from the current device model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VisuNetCC.Db.Models;
using VisuNetServiceContracts;
using VisuNetServiceContracts.DataTypes;

namespace VisuNetCC.Models.ServiceVersioning
{
    /// <summary>
    /// This class converts the RM_info data from BaseConverter version 2.0
    /// to version 2.1"/>
    /// </summary>
    public class ConverterForServiceVersion20To21 : ConverterForServiceVersionBase
    {
        public override Version ConvertsFromVersion => new Version("2.0");

        public override Version ConvertsToVersion => new Version("2.1");

        protected override void Downgrade(ref DeviceOfflineModel rmInfo)
        {
            // Both 2.1-only settings are removed outright rather than reset to empty values.
            rmInfo.OfflineData.SecureTunnelServerInformation = null;
            rmInfo.OfflineData.DesktopSharingPassword = null;
            
            if (rmInfo?.OfflineData?.AppsInformation != null)
            {
                // The list is rebuilt rather than edited in place, and Type is compared without
                // regard to case. An app whose Type matches neither long name is dropped from
                // AppsInformation. For example, a process explorer entry plus one unrelated entry
                // becomes a single entry typed "ProcessExplorerApp".
                List<AppInformation> appInfoWithLowPriProfileTypeName = new List<AppInformation>();

                foreach (AppInformation appInfo in rmInfo.OfflineData.AppsInformation)
                {
                    if (string.Equals(appInfo.Type, "RMShell.Apps.ProcessExplorerConnection",
                        StringComparison.OrdinalIgnoreCase))
                    {
                        AppInformation appInfoWithLowerPriName = appInfo;
                        appInfoWithLowerPriName.Type = "ProcessExplorerApp";
                        appInfoWithLowPriProfileTypeName.Add(appInfoWithLowerPriName);
                    }

                    if (string.Equals(appInfo.Type, "RMShell.Apps.GenericApp.GenericAppConnection",
                        StringComparison.OrdinalIgnoreCase))
                    {
                        AppInformation appInfoWithLowerPriName = appInfo;
                        appInfoWithLowerPriName.Type = "GenericApp";
                        appInfoWithLowPriProfileTypeName.Add(appInfoWithLowerPriName);
                    }
                }

                rmInfo.OfflineData.AppsInformation = appInfoWithLowPriProfileTypeName;

            }

            if (rmInfo?.OfflineData?.AvailableAppTypes != null)
            {
                // Only the generic app template is recognised here; every other template, process
                // explorer included, is dropped from AvailableAppTypes.
                List<AppTemplate> appTempWithLowPriProfileTypeName = new List<AppTemplate>();

                foreach (AppTemplate appTemp in rmInfo.OfflineData.AvailableAppTypes)
                {

                    if (string.Equals(appTemp.Type, "RMShell.Apps.GenericApp.GenericAppConnection",
                        StringComparison.OrdinalIgnoreCase))
                    {
                        AppTemplate appTemplateWithLowerPriName = appTemp;
                        appTemplateWithLowerPriName.Type = "GenericApp";
                        appTempWithLowPriProfileTypeName.Add(appTemplateWithLowerPriName);
                    }
                }

                rmInfo.OfflineData.AvailableAppTypes = appTempWithLowPriProfileTypeName;
            }


        }

        protected override void Upgrade(ref DeviceOfflineModel rmInfo)
        {
            string rmInfoServiceVersion = rmInfo.LastServiceVersion;

            // Each profile's AssemblyVersion becomes the model's LastServiceVersion string; when
            // ProfilesInfo is null the step is skipped.
            rmInfo.OfflineData.ProfilesInfo?.ToList().ForEach(profile => profile.AssemblyVersion = rmInfoServiceVersion);

            // The new tunnel settings start disabled, with empty paths, thumbprint and certificate
            // list, so the converted model carries a complete object rather than null.
            rmInfo.OfflineData.SecureTunnelServerInformation = new SecureTunnelServerDataContract
            {
                SecureTunnelServiceEnabled = false,
                CertificatePath = "",
                CertificateList = new List<CertificateListItem>(),
                CertificateThumbprint = "",
                DefaultCertificatePath = ""
            };

            rmInfo.OfflineData.DesktopSharingPassword = "";


            if (rmInfo?.OfflineData?.AppsInformation != null)
            {
                // Mirror of the downgrade renaming: case-insensitive matches on
                // "ProcessExplorerApp" and "GenericApp" get the long type names, and any other
                // entry is left out of the new list. The two names differ, so an entry is added at
                // most once.
                List<AppInformation> appInfoWithHighPriProfileTypeName = new List<AppInformation>();

                foreach (AppInformation appInfo in rmInfo.OfflineData.AppsInformation)
                {
                    if (string.Equals(appInfo.Type, "ProcessExplorerApp",
                        StringComparison.OrdinalIgnoreCase))
                    {
                        AppInformation appInfoWithHighPriName = appInfo;
                        appInfoWithHighPriName.Type = "RMShell.Apps.ProcessExplorerConnection";
                        appInfoWithHighPriProfileTypeName.Add(appInfoWithHighPriName);
                    }

                    if (string.Equals(appInfo.Type, "GenericApp",
                        StringComparison.OrdinalIgnoreCase))
                    {
                        AppInformation appInfoWithHighPriName = appInfo;
                        appInfoWithHighPriName.Type = "RMShell.Apps.GenericApp.GenericAppConnection";
                        appInfoWithHighPriProfileTypeName.Add(appInfoWithHighPriName);
                    }
                }

                rmInfo.OfflineData.AppsInformation = appInfoWithHighPriProfileTypeName;

            }

            if (rmInfo?.OfflineData?.AvailableAppTypes != null)
            {
                // As in the downgrade, only generic app templates are carried over.
                List<AppTemplate> appTempWithHighPriProfileTypeName = new List<AppTemplate>();

                foreach (AppTemplate appTemp in rmInfo.OfflineData.AvailableAppTypes)
                {

                    if (string.Equals(appTemp.Type, "GenericApp",
                        StringComparison.OrdinalIgnoreCase))
                    {
                        AppTemplate appTemplateWithHighPriName = appTemp;
                        appTemplateWithHighPriName.Type = "RMShell.Apps.GenericApp.GenericAppConnection";
                        appTempWithHighPriProfileTypeName.Add(appTemplateWithHighPriName);
                    }
                }

                rmInfo.OfflineData.AvailableAppTypes = appTempWithHighPriProfileTypeName;
            }
        }

        /// <summary>
        /// After the base step, the tunnel settings, desktop sharing password and both app lists
        /// come from the current model, replacing the saved model's values. currentRMInfo and its
        /// OfflineData must be non-null.
        /// </summary>
        public override void UpgradeWithDefaults(ref DeviceOfflineModel savedOldRMInfo, DeviceOfflineModel currentRMInfo)
        {
            base.UpgradeWithDefaults(ref savedOldRMInfo, currentRMInfo);
            savedOldRMInfo.OfflineData.SecureTunnelServerInformation = currentRMInfo.OfflineData.SecureTunnelServerInformation;
            savedOldRMInfo.OfflineData.DesktopSharingPassword = currentRMInfo.OfflineData.DesktopSharingPassword;
            savedOldRMInfo.OfflineData.AvailableAppTypes = currentRMInfo.OfflineData.AvailableAppTypes;
            savedOldRMInfo.OfflineData.AppsInformation = currentRMInfo.OfflineData.AppsInformation;
        }

        public override void GetUpgradeChangeLog(ref List<string> changeLog)
        {
            changeLog.Add("Added: Desktop Sharing Secure Tunnel Settings");
            changeLog.Add("Added: Desktop Sharing Password");
        }

        public override void GetDowngradeChangeLog(ref List<string> changeLog)
        {
            changeLog.Add("Removed: Desktop Sharing Secure Tunnel Settings");
            changeLog.Add("Removed: Desktop Sharing Password");
        }

    }
}
