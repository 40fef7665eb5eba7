/*
 * Converts this profile type between 1.3 and 2.0. Upgrading adds an empty DisplayScreenDeviceName,
 * turns EnableMultiMonitor on, turns ShowContextMenu off and puts "Plugin." right after the
 * "RMShell." prefix of Type. Downgrading removes DisplayScreenDeviceName and that segment, and
 * leaves the two switched settings as they are.
 */
using System;
using VisuNetCC.Infrastructure;
using VisuNetServiceContracts;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.Internet_Explorer
{
    internal class ProfileConverterInternetExplorer13To20 : ProfileConverterBase
    {
        public override Version ConvertsFromVersion => new Version(1, 3);
        public override Version ConvertsToVersion => new Version(2, 0);

        public override ProfileInformation Upgrade(ProfileInformation profileInformation)
        {
            AddXElement("DisplayScreenDeviceName", string.Empty);
            // SetXElement runs outside the try, so a missing or repeated EnableMultiMonitor or
            // ShowContextMenu throws out of the conversion.
            SetXElement("EnableMultiMonitor", true);
            SetXElement("ShowContextMenu", false);
            try
            {
                // The check is case-insensitive, so a Type already holding plugin in any case is
                // left alone. Otherwise the insert goes at index 8, the length of "RMShell.", so
                // "RMShell.A.B.C" becomes "RMShell.Plugin.A.B.C".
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
            // This check is case-sensitive, and when it fails the settings XML is left unchanged
            // as well.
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
                // Removes 7 characters starting at index 8, undoing the insertion made by Upgrade.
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
