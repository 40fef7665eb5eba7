/*
 * Converts DRDC profiles between 1.3 and 2.0, the same way as the other 1.3-to-2.0 converters. The
 * settings gain an empty DisplayScreenDeviceName and EnableMultiMonitor set to true, and the type
 * name gains a "Plugin." segment after "RMShell.". Downgrade undoes both the element and the
 * segment, but first requires "Plugin." to be present.
 */
using System;

using VisuNetCC.Infrastructure;

using VisuNetServiceContracts;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.DRDC
{
    internal class ProfileConverterDrdc13To20 : ProfileConverterBase
    {
        public override Version ConvertsFromVersion
        {
            get
            {
                return new Version(1, 3);
            }
        }

        public override Version ConvertsToVersion
        {
            get
            {
                return new Version(2, 0);
            }
        }

        public override ProfileInformation Upgrade(ProfileInformation profileInformation)
        {
            this.AddXElement("DisplayScreenDeviceName", string.Empty);
            this.SetXElement("EnableMultiMonitor", true);

            try
            {
                // Lower-casing both sides makes the test case-insensitive. A null type fails here
                // and is logged by the catch.
                if (!profileInformation.Type.ToLower().Contains("Plugin".ToLower()))
                {
                    int indexMidrangeType = "RMShell.".Length;
                    // Example: "RMShell.X" (9 characters) becomes "RMShell.Plugin.X" by inserting
                    // 7 characters at index 8.
                    profileInformation.Type = profileInformation.Type.Insert(indexMidrangeType, "Plugin.");
                }
            }
            catch (Exception ex)
            {
                Log.Error(this, "An error occurred during convert the profile " + profileInformation.Name + " from version " + this.ConvertsFromVersion.ToString() + " to " + this.ConvertsToVersion.ToString(), ex);
            }

            return profileInformation;
        }

        public override ProfileInformation Downgrade(ProfileInformation profileInformation)
        {
            // Without this guard, Remove would cut 7 characters from a type that never had the
            // segment.
            if (!profileInformation.Type.Contains("Plugin."))
            {
                Log.Error(this, string.Format("Could not downgrade the profile from {0} to {1}.", this.ConvertsFromVersion, this.ConvertsToVersion), null);
                return profileInformation;
            }

            this.RemoveXElement("DisplayScreenDeviceName");

            try
            {
                int indexMidrangeType = "RMShell.".Length;
                int lengthPlugin = "Plugin.".Length;
                // Remove(8, 7) assumes the segment directly follows the prefix. A type shorter
                // than 15 characters throws, and the error is logged.
                profileInformation.Type = profileInformation.Type.Remove(indexMidrangeType, lengthPlugin);
            }
            catch (Exception ex)
            {
                Log.Error(this, "An error occurred during convert the profile " + profileInformation.Name + " from version " + this.ConvertsFromVersion.ToString() + " to " + this.ConvertsToVersion.ToString(), ex);
            }

            return profileInformation;
        }
    }
}
