/*
 * Converts this profile type between 1.1 and 1.2. Upgrading adds BlockClose and DoubleClickDetect,
 * both false, and drops ConnectionBarPinned. Downgrading restores ConnectionBarPinned as false
 * whatever it held before and removes the two newer elements.
 */
using System;
using VisuNetServiceContracts;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.RDP
{
    internal class ProfileConverterRdp11To12 : ProfileConverterBase
    {
        public override Version ConvertsFromVersion => new Version(1, 1);
        public override Version ConvertsToVersion => new Version(1, 2);

        public override ProfileInformation Upgrade(ProfileInformation profileInformation)
        {
            AddXElement("BlockClose", false);
            AddXElement("DoubleClickDetect", false);
            RemoveXElement("ConnectionBarPinned");
            return profileInformation;
        }

        public override ProfileInformation Downgrade(ProfileInformation profileInformation)
        {
            AddXElement("ConnectionBarPinned", false);
            RemoveXElement("BlockClose");
            RemoveXElement("DoubleClickDetect");
            return profileInformation;
        }
    }
}
