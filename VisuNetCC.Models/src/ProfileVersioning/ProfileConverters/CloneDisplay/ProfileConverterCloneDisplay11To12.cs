/*
 * Converts CloneDisplay profiles between 1.1 and 1.2 with a pair of mirrored edits. Upgrade adds
 * BlockClose as false and drops ConnectionBarPinned, and Downgrade restores ConnectionBarPinned as
 * false and drops BlockClose. The profile object is returned as passed in, and only the inherited
 * settings helpers are called.
 */
using System;

using VisuNetServiceContracts;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.CloneDisplay
{
    internal class ProfileConverterCloneDisplay11To12 : ProfileConverterBase
    {
        public override Version ConvertsFromVersion
        {
            get
            {
                return new Version(1, 1);
            }
        }

        public override Version ConvertsToVersion
        {
            get
            {
                return new Version(1, 2);
            }
        }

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
