/*
 * Moves a profile between 1.3 and 2.0 in two parts. It edits settings elements through the
 * inherited helpers, and it rewrites the profile's Type string by inserting or removing a
 * "Plugin." segment right after an eight-character prefix. Failures in the string edit are logged
 * and swallowed, so the element edits stay applied and the profile is still returned. Downgrade
 * does nothing at all unless Type already contains "Plugin.".
 */
using System;

using VisuNetCC.Infrastructure;

using VisuNetServiceContracts;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.Chrome
{
    internal class ProfileConverterChrome13To20 : ProfileConverterBase
    {
        public override Version ConvertsFromVersion
        {
            get { return new Version(1, 3); }
        }

        public override Version ConvertsToVersion
        {
            get { return new Version(2, 0); }
        }

        public override ProfileInformation Upgrade(ProfileInformation profileInformation)
        {
            // cs 6.4.0 -> 6.4.9
            // add new elements
            AddXElement("DisplayScreenDeviceName", string.Empty);
            // EnableMultiMonitor goes through SetXElement rather than AddXElement, and this step
            // turns it on.
            SetXElement("EnableMultiMonitor", true);

            // cs 7.0.0
            //new model added for plugins
            try
            {
                // The case-insensitive search for "plugin" anywhere in Type stops a second
                // insertion on profiles that already carry it. A null Type throws here and lands
                // in the catch.
                if (!profileInformation.Type.ToLower().Contains("Plugin".ToLower()))
                {
                    // The offset is fixed at 8, the length of "RMShell.", so "RMShell.Chrome"
                    // becomes "RMShell.Plugin.Chrome". A Type shorter than 8 characters makes
                    // Insert throw, and Type is left unchanged.
                    var index = "RMShell.".Length;
                    profileInformation.Type = profileInformation.Type.Insert(index, "Plugin.");
                }
            }
            catch (System.Exception e)
            {
                Log.Error(this, "An error occurred during convert the profile " + profileInformation.Name + " from version " +
                            ConvertsFromVersion + " to " + ConvertsToVersion, e);
            }

            return profileInformation;
        }

        public override ProfileInformation Downgrade(ProfileInformation profileInformation)
        {
            // This test is case-sensitive and sits outside the try, so a null Type throws to the
            // caller. A Type without "Plugin." returns with no change at all.
            if (!profileInformation.Type.Contains("Plugin."))
            {
                Log.Error(this, $"Could not downgrade the profile from {ConvertsFromVersion} to {ConvertsToVersion}.", null);
                return profileInformation;
            }

            // remove elements to downgrade to 6.4.7
            RemoveXElement("DisplayScreenDeviceName");

            //remove the type prefix "Plugin."
            try
            {
                // The removal is positional: it drops 7 characters at offset 8, turning
                // "RMShell.Plugin.Chrome" back into "RMShell.Chrome" only when the segment sits
                // where Upgrade put it.
                var startIndex = "RMShell.".Length;
                var count = "Plugin.".Length;
                profileInformation.Type = profileInformation.Type.Remove(startIndex, count);
            }
            catch (System.Exception e)
            {
                Log.Error(this, "An error occurred during convert the profile " + profileInformation.Name + " from version " +
                          ConvertsFromVersion + " to " + ConvertsToVersion, e);
            }

            return profileInformation;
        }
    }
}
