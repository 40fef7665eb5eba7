/*
 * Moves a profile between versions 1.3 and 2.0. It edits two settings elements and adds or removes
 * the "Plugin." segment in the Type string at a fixed offset of eight characters. Upgrade skips
 * the insertion when Type already contains "plugin" in any casing. Downgrade returns early,
 * changing nothing, when Type lacks the exact text "Plugin.". Exceptions from the string edits are
 * caught and logged, and the profile is returned either way.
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
            // EnableMultiMonitor is set to true even when the element already exists.
            SetXElement("EnableMultiMonitor", true);

            // cs 7.0.0
            //new model added for plugins
            try
            {
                // A null Type throws inside the try and is only logged, after the two element
                // edits have already been applied.
                if (!profileInformation.Type.ToLower().Contains("Plugin".ToLower()))
                {
                    // Offset 8 is the length of "RMShell.": "RMShell.Drdc" becomes
                    // "RMShell.Plugin.Drdc". A shorter Type makes Insert throw.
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
            // Unlike Upgrade, this test matches case and is outside the try. It guards against
            // cutting characters out of a type that never got the segment.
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
                // This positional cut of 7 characters at offset 8 undoes Upgrade's insertion. It
                // assumes "Plugin." directly follows an 8-character prefix, as Upgrade places it.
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
