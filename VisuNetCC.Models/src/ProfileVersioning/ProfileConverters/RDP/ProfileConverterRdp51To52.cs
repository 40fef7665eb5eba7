/*
 * Steps this profile type between 5.1 and 5.2 by adding EnablePluginSupport as false on upgrade
 * and removing it on downgrade; it is the highest step in the list kept for this type.
 */
using System;
using VisuNetServiceContracts;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.RDP
{
    class ProfileConverterRdp51To52 : ProfileConverterBase
    {
        public override Version ConvertsFromVersion => new Version(5, 1);
        public override Version ConvertsToVersion => new Version(5, 2);
        public override ProfileInformation Upgrade(ProfileInformation profileInformation)
        {
            AddXElement("EnablePluginSupport", false);
            return profileInformation;
        }
        public override ProfileInformation Downgrade(ProfileInformation profileInformation)
        {
            RemoveXElement("EnablePluginSupport");
            return profileInformation;
        }
    }
}
