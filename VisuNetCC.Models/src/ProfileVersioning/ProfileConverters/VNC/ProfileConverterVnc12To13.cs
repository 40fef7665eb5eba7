/*
 * Converts this profile type between 1.2 and 1.3 by adding CaptureAltAndWinKey as false on upgrade
 * and removing it on downgrade; other settings pass through unchanged.
 */
using System;
using VisuNetServiceContracts;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.VNC
{
    internal class ProfileConverterVnc12To13 : ProfileConverterBase
    {
        public override Version ConvertsFromVersion => new Version(1, 2);
        public override Version ConvertsToVersion => new Version(1, 3);

        public override ProfileInformation Upgrade(ProfileInformation profileInformation)
        {
            AddXElement("CaptureAltAndWinKey", false);
            return profileInformation;
        }

        public override ProfileInformation Downgrade(ProfileInformation profileInformation)
        {
            RemoveXElement("CaptureAltAndWinKey");
            return profileInformation;
        }
    }
}
