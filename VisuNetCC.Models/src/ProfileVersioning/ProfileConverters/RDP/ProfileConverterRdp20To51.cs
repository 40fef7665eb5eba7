/*
 * Steps this profile type between 2.0 and 5.1. Upgrading adds AudioRedirection with the text
 * "Disable" and AudioCaptureRedirection set to false. Downgrading removes both, so values set
 * after an upgrade are lost.
 */
using System;
using VisuNetServiceContracts;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.RDP
{
    class ProfileConverterRdp20To51 : ProfileConverterBase
    {
        public override Version ConvertsFromVersion => new Version(2, 0);
        public override Version ConvertsToVersion => new Version(5, 1);
        public override ProfileInformation Upgrade(ProfileInformation profileInformation)
        {
            AddXElement("AudioRedirection", "Disable");
            AddXElement("AudioCaptureRedirection", false);
            return profileInformation;
        }
        public override ProfileInformation Downgrade(ProfileInformation profileInformation)
        {
            RemoveXElement("AudioRedirection");
            RemoveXElement("AudioCaptureRedirection");
            return profileInformation;
        }
    }
}
