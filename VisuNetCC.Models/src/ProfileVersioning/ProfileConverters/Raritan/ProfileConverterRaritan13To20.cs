/*
 * Converts this profile type between 1.3 and 2.0. Upgrading adds an empty DisplayScreenDeviceName,
 * sets EnableMultiMonitor to true and inserts "Plugin." after the "RMShell." prefix of Type.
 * Downgrading takes the element and the segment out again and does not restore EnableMultiMonitor.
 */
using System;
using VisuNetCC.Infrastructure;
using VisuNetServiceContracts;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.Raritan
{
    internal class ProfileConverterRaritan13To20 : ProfileConverterBase
    {
        public override Version ConvertsFromVersion => new Version(1, 3);
        public override Version ConvertsToVersion => new Version(2, 0);

        public override ProfileInformation Upgrade(ProfileInformation profileInformation)
        {
            AddXElement("DisplayScreenDeviceName", string.Empty);
            // Not inside the try, so this throws out of the conversion unless EnableMultiMonitor
            // exists exactly once.
            SetXElement("EnableMultiMonitor", true);
            try
            {
                // Left alone when Type already holds plugin in any case. Otherwise index 8, the
                // length of "RMShell.", turns "RMShell.A.B.C" into "RMShell.Plugin.A.B.C".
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
            // Case-sensitive test; when it fails the profile is returned with Type and settings
            // untouched.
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
                // Deletes the 7 characters of "Plugin." from index 8, the reverse of Upgrade's
                // insert.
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
