/*
 * Converts CloneDisplay profiles between 1.2 and 1.3. Upgrade adds UseDefaultPassword and
 * CaptureAltAndWinKey, both true, and Downgrade removes the same two names, so any value set at
 * 1.3 is lost on the way down. Every element added here must also be removed in Downgrade for the
 * pair to stay symmetric.
 */
using System;

using VisuNetServiceContracts;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.CloneDisplay
{
    internal class ProfileConverterCloneDisplay12To13 : ProfileConverterBase
    {
        public override Version ConvertsFromVersion
        {
            get
            {
                return new Version(1, 2);
            }
        }

        public override Version ConvertsToVersion
        {
            get
            {
                return new Version(1, 3);
            }
        }

        public override ProfileInformation Upgrade(ProfileInformation profileInformation)
        {   AddXElement("UseDefaultPassword", true);
            AddXElement("CaptureAltAndWinKey", true);

            return profileInformation;
        }

        public override ProfileInformation Downgrade(ProfileInformation profileInformation)
        {
            RemoveXElement("UseDefaultPassword");
            RemoveXElement("CaptureAltAndWinKey");

            return profileInformation;
        }
    }
}
