/*
 * Converts this profile type between 1.3 and 2.0. Upgrading adds an empty DisplayScreenDeviceName,
 * switches EnableMultiMonitor on and inserts "Plugin." after "RMShell." in Type. Downgrading
 * removes the element and the segment again, while EnableMultiMonitor keeps its current value.
 */
using System;
using VisuNetCC.Models.ProfileVersioning.ProfileConverters.RDP;
using VisuNetCC.Infrastructure;
using VisuNetServiceContracts;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.VNC
{
    internal class ProfileConverterVnc13To20 : ProfileConverterBase
    {
        public override Version ConvertsFromVersion => new Version(1, 3);
        public override Version ConvertsToVersion => new Version(2, 0);

        public override ProfileInformation Upgrade(ProfileInformation profileInformation)
        {
            AddXElement("DisplayScreenDeviceName", string.Empty);
            // Runs before the try, so a missing or duplicated EnableMultiMonitor element throws
            // out of the conversion instead of being logged.
            SetXElement("EnableMultiMonitor", true);
            try
            {
                // Any Type already containing plugin, in any case, is kept. Otherwise
                // "RMShell.A.B.C" becomes "RMShell.Plugin.A.B.C", inserting at index 8, the length
                // of "RMShell.".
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
            // Unlike Upgrade's check this one is case-sensitive, and a failed check leaves the
            // settings XML unchanged too.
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
                // Removes the 7 characters of "Plugin." at index 8, undoing what Upgrade inserted.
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
