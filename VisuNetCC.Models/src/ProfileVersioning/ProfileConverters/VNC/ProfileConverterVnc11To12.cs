/*
 * Converts this profile type between 1.1 and 1.2. Upgrading adds BlockClose as false and removes
 * ConnectionBarPinned, and downgrading does the opposite, so neither direction carries the removed
 * value over.
 */
using System;
using VisuNetServiceContracts;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.VNC
{
    internal class ProfileConverterVnc11To12 : ProfileConverterBase
    {
        public override Version ConvertsFromVersion => new Version(1, 1);
        public override Version ConvertsToVersion => new Version(1, 2);

        public override ProfileInformation Upgrade(ProfileInformation profileInformation)
        {
            AddXElement("BlockClose", false);
            RemoveXElement("ConnectionBarPinned");
            return profileInformation;
        }

        public override ProfileInformation Downgrade(ProfileInformation profileInformation)
        {
            AddXElement("ConnectionBarPinned", false);
            RemoveXElement("BlockClose");
            return profileInformation;
        }
    }
}
