/*
 * Converts this profile type between 1.3 and 2.0. Upgrading adds an empty DisplayScreenDeviceName,
 * forces EnableMultiMonitor to true and inserts "Plugin." after "RMShell." in Type. Downgrading
 * removes that element and segment but leaves EnableMultiMonitor as it is.
 */
using System;
using VisuNetCC.Infrastructure;
using VisuNetServiceContracts;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.RDP
{
    internal class ProfileConverterRdp13To20 : ProfileConverterBase
    {
        public override Version ConvertsFromVersion => new Version(1, 3);
        public override Version ConvertsToVersion => new Version(2, 0);

        public override ProfileInformation Upgrade(ProfileInformation profileInformation)
        {
            AddXElement("DisplayScreenDeviceName", string.Empty);
            // Outside the try, so a missing or repeated EnableMultiMonitor element throws out of
            // the whole conversion.
            SetXElement("EnableMultiMonitor", true);
            try
            {
                // Skipped when Type already contains plugin in any case. Otherwise, e.g.
                // "RMShell.A.B.C" becomes "RMShell.Plugin.A.B.C", with 8 being the length of
                // "RMShell.".
                if (!profileInformation.Type.ToLower().Contains("Plugin".ToLower()))
                {
                    var insertPosition = "RMShell.".Length;
                    profileInformation.Type = profileInformation.Type.Insert(insertPosition, "Plugin.");
                }
            }
            catch (Exception ex)
            {
                Log.Error(this, "An error occurred during convert the profile " + profileInformation.Name + " from version " + ConvertsFromVersion + " to " + ConvertsToVersion, ex);
            }

            return profileInformation;
        }

        public override ProfileInformation Downgrade(ProfileInformation profileInformation)
        {
            // This test is case-sensitive; on failure neither Type nor the settings XML is
            // changed.
            if (!profileInformation.Type.Contains("Plugin."))
            {
                Log.Error(this, $"Could not downgrade the profile from {ConvertsFromVersion} to {ConvertsToVersion}.");
                return profileInformation;
            }
            RemoveXElement("DisplayScreenDeviceName");
            try
            {
                var deletePosition = "RMShell.".Length;
                var deleteLength = "Plugin.".Length;
                // Cuts the 7 characters of "Plugin." at index 8, reversing Upgrade's insert.
                profileInformation.Type = profileInformation.Type.Remove(deletePosition, deleteLength);
            }
            catch (Exception ex)
            {
                Log.Error(this, "An error occurred during convert the profile " + profileInformation.Name + " from version " + ConvertsFromVersion + " to " + ConvertsToVersion, ex);
            }

            return profileInformation;
        }
    }
}
