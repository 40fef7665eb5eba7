/*
 * Converts this profile type between 1.1 and 1.2. Upgrading adds BlockClose as false and drops
 * ConnectionBarPinned, and downgrading does the reverse, so the removed element's previous value
 * is lost in either direction.
 */
using System;
using VisuNetCC.Models.ProfileVersioning.ProfileConverters.VNC;
using VisuNetServiceContracts;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.Internet_Explorer
{
    class ProfileConverterInternetExplorer11To12 : ProfileConverterBase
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
