/*
 * Answers feature-availability questions for one device by comparing its protocol revision and
 * shell version against fixed minimums. The constructor parses both strings once and keeps 0.0 for
 * anything it cannot parse, so each Supports method is a plain comparison against the two stored
 * values. The older features depend only on the protocol revision, while those introduced with
 * revision 3.0 or later also require shell 6.0 or higher. The static compatibility check needs no
 * instance, and a per-user registry value can raise the highest accepted revision above the
 * built-in 3.2.
 */
using Microsoft.Win32;
using System;
using VisuNetCC.Infrastructure;


namespace VisuNetCC.Models
{
    /// <summary>
    /// The VersionCapabilityTester provides queries which check for supplied features.    
    /// </summary>
    public sealed class VersionCapabilityTester
    {
        /// <summary>
        /// Never null after construction; it holds 0.0 when the supplied text could not be parsed.
        /// </summary>
        readonly Version protocolRevision;
        /// <summary>
        /// Never null after construction; it holds 0.0 when the shell version was missing or
        /// malformed, for example while no shell information is known yet.
        /// </summary>
        readonly Version shellVersion;

        /// <summary>
        /// Null, empty or malformed inputs become 0.0 instead of throwing. With both values at 0.0,
        /// every query returns false except SupportsKeyboardInputLanguage, which returns true
        /// because 0.0 is below both 3.0 and 6.0.
        /// </summary>
        public VersionCapabilityTester(string protocolRevision, string shellVersion)
        {
            if (!Version.TryParse(protocolRevision, out Version parsedProtocolRevision))
            {
                this.protocolRevision = new Version(0, 0);
            }
            else
            {
                this.protocolRevision = parsedProtocolRevision;
            }

            if (!Version.TryParse(shellVersion, out Version parsedShellVersion))
            {
                this.shellVersion = new Version(0, 0);
            }
            else
            {
                this.shellVersion = parsedShellVersion;
            }
        }

        /// <summary>
        /// Returns true when the given revision is no newer than the highest revision accepted
        /// here: the registry override if one is set, otherwise 3.2. Without an override, "3.1"
        /// gives true and "3.3" gives false. Null or empty input gives false, but a non-empty
        /// string such as "abc" or "3" makes the Version constructor throw.
        /// </summary>
        public static bool IsProtocolRevisionCompatible(string protocolRevision)
        {
            if (string.IsNullOrEmpty(protocolRevision))
            {
                return false;
            }

            // The registry is read on every call, so a change to the override applies to the next
            // check without a restart.
            Version debugVersion = GetDebugServiceVersion();

            if (debugVersion != null)
            {
                // For example, with an override of 3.4 a device reporting 3.4 passes and one
                // reporting 3.5 does not.
                return debugVersion >= new Version(protocolRevision);
            }

            return new Version("3.2") >= new Version(protocolRevision);
        }

        public bool SupportsEditingAutoConnectInformation()
        {
            // Revision 1.2 or anything later, such as 2.0, yields true; 1.1 yields false.
            return protocolRevision >= new Version(1, 2);
        }

        public bool SupportsEditingShowVolumeMixerApp()
        {
            return protocolRevision.Major == 1 && protocolRevision.Minor >= 2;
        }

        public bool SupportsEditingOskButtonOpenAtStartup()
        {
            return protocolRevision >= new Version(1, 2);
        }


        public bool SupportsEditingVisuNetCcMaxClockSkew()
        {
            return protocolRevision >= new Version(1, 2);
        }

        public bool SupportsOpeningTaskSwitcher()
        {
            // Task switching requires revision 1.3; for example, 1.2 gives false and 1.3 or 2.0
            // gives true.
            return protocolRevision >= new Version(1, 3);
        }

        public bool SupportsEditingNetworkSettings()
        {
            return protocolRevision >= new Version(1, 3);
        }

        public bool SupportsWriteFilterRestart()
        {
            // The threshold is 2.0, so every 1.x revision gives false.
            return protocolRevision >= new Version(2, 0);
        }

        public bool SupportSecureTunnelSettings()
        {
            return protocolRevision >= new Version(2, 1);
        }

        public bool SupportDesktopSharingPasswordSetting()
        {
            return protocolRevision >= new Version(2, 1);
        }

        public bool SupportsPrevisPinSetting()
        {
            return protocolRevision >= new Version(2, 2);
        }

        public bool SupportsFactoryResetPassword()
        {
            return protocolRevision >= new Version(2, 3);
        }

        public bool SupportsHideSystemToolsAndWedge()
        {
            // Revision 2.4 unlocks this feature and the three that follow, so they always agree
            // for any given device.
            return protocolRevision >= new Version(2, 4);
        }

        public bool SupportsTabTipAsOSK()
        {
            return protocolRevision >= new Version(2, 4);
        }

        public bool SupportsCleanup()
        {
            return protocolRevision >= new Version(2, 4);
        }

        public bool SupportsPerformanceData()
        {
            return protocolRevision >= new Version(2, 4);
        }

        public bool SupportsAutoLogout()
        {
            return protocolRevision >= new Version(2, 5);
        }

        public bool SupportsQuickMenu()
        {
            return protocolRevision >= new Version(2, 5);
        }

        public bool SupportsWallpaperLogo()
        {
            return protocolRevision >= new Version(2, 5);
        }

        /// <summary>
        /// Both conditions must hold. For example, revision 3.2 with shell 5.9 gives false, and
        /// revision 3.0 with shell 6.0 gives true.
        /// </summary>
        public bool SupportsWindowsAuthenticationMechanism()
        {
            return
                protocolRevision >= new Version(3, 0) &&
                shellVersion >= new Version(6, 0);
        }

        public bool SupportsAutoLogonInterface()
        {
            return
                protocolRevision >= new Version(3, 0) &&
                shellVersion >= new Version(6, 0);
        }

        public bool SupportsChangeWindowsPasswordInterface()
        {
            return
                protocolRevision >= new Version(3, 0) &&
                shellVersion >= new Version(6, 0);
        }

        public bool SupportsOnlyStoreLocationLocalMachine()
        {
            return
                protocolRevision >= new Version(3, 0) &&
                shellVersion >= new Version(6, 0);
        }

        public bool SupportsUpdateLog()
        { 
            return
                protocolRevision >= new Version(3, 0) &&
                shellVersion >= new Version(6, 0);
        }

        public bool SupportsBackendMode()
        {
            return
                protocolRevision >= new Version(3, 0) &&
                shellVersion >= new Version(6, 0);
        }

        /// <summary>
        /// Returns true only when both values are below the 3.0 and 6.0 thresholds. For example,
        /// revision 2.5 with shell 5.0 gives true, while 2.5 with shell 6.0 gives false.
        /// </summary>
        public bool SupportsKeyboardInputLanguage()
        {
            return
                protocolRevision < new Version(3, 0) &&
                shellVersion < new Version(6, 0);
        }

        public bool SupportsGetLocalUserInterface()
        {
            // Requires revision 3.1, one step above the other shell-6 features, together with
            // shell 6.0.
            return
                protocolRevision >= new Version(3, 1) &&
                shellVersion >= new Version(6, 0);
        }

        public bool SupportsRfidReader()
        {
            // Requires revision 3.2, which matches the built-in ceiling used by
            // IsProtocolRevisionCompatible.
            return
                protocolRevision >= new Version(3, 2) &&
                shellVersion >= new Version(6, 0);
        }

        /// <summary>
        /// Apps came with service version 2.0 (shell 5); see ConverterForServiceVersion20To21.
        /// </summary>
        public bool SupportsAppList()
        {
            return protocolRevision >= new Version(2, 0);
        }

        public bool SupportsDisableTouchscreeen()
        {
            return
                protocolRevision >= new Version(3, 3) &&
                shellVersion >= new Version(6, 0);
        }

        /// <summary>
        /// Service version 3.4 adds no offline data (ConverterForServiceVersion33To34); it is the
        /// revision of the shell log operations.
        /// </summary>
        public bool SupportsLogEntries()
        {
            return
                protocolRevision >= new Version(3, 4) &&
                shellVersion >= new Version(6, 0);
        }

        public bool SupportsPasswordPolicySettings()
        {
            // Revision 3.5 is above the built-in ceiling of 3.2, so a device can only reach this
            // check as compatible when the registry override allows it.
            return
                protocolRevision >= new Version(3, 5) &&
                shellVersion >= new Version(6, 0);
        }

        private static bool VersionAtLeast(Version serviceVersionToTest, Version serviceVersionAtLeast)
        {
            return serviceVersionToTest >= serviceVersionAtLeast;
        }

        /// <summary>
        /// Returns the version stored in the DebugServiceVersion value of a current-user registry
        /// key, or null when that value is missing, empty or not a parseable version. Any exception
        /// from the registry access is logged at debug level and also yields null, so callers fall
        /// back to the built-in ceiling.
        /// </summary>
        private static Version GetDebugServiceVersion()
        {
            try
            {
                const string RegistryKeyName = @"HKEY_CURRENT_USER\SOFTWARE\Dordevel+Quadalio\VisuNetCC6";
                const string RegistryValueName = "DebugServiceVersion";

                // Registry.GetValue returns null when the key does not exist. If the stored value
                // is not a string, the cast throws, and the catch block turns that into null.
                string providedServiceVersion = (string)Registry.GetValue(RegistryKeyName, RegistryValueName, null);

                if (!string.IsNullOrEmpty(providedServiceVersion) && Version.TryParse(providedServiceVersion, out Version parsedProvidedServiceVersion))
                {
                    return parsedProvidedServiceVersion;
                }

                return null;
            }
            catch (Exception exception)
            {
                Log.Debug(nameof(VersionCapabilityTester), "Could not get debug service version", exception);
                return null;
            }
        }
    }
}
