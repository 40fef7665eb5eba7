/*
 * Moves a profile between versions 1.2 and 1.3. Upgrade adds UseDefaultPassword and
 * CaptureAltAndWinKey, both true. Downgrade removes exactly those two, so the steps undo each
 * other for these elements.
 */
using System;

using VisuNetCC.Infrastructure;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.CloneDisplay
{
    internal class ProfileConverterCloneDisplay12To13 : ProfileConverterBase
    {
        public override Version ConvertsFromVersion
        {
            get { return new Version(1, 2); }
        }

        public override Version ConvertsToVersion
        {
            get { return new Version(1, 3); }
        }

        public override VisuNetServiceContracts.ProfileInformation Upgrade(VisuNetServiceContracts.ProfileInformation profileInformation)
        {
            // add new elements
            AddXElement("UseDefaultPassword", true);
            AddXElement("CaptureAltAndWinKey", true);
            
            // Same instance returned; the helper calls are the only edits.
            return profileInformation;
        }

        public override VisuNetServiceContracts.ProfileInformation Downgrade(VisuNetServiceContracts.ProfileInformation profileInformation)
        {
            // remove new elements
            RemoveXElement("UseDefaultPassword");
            // Keep this list in step with the additions in Upgrade when a new element is
            // introduced.
            RemoveXElement("CaptureAltAndWinKey");

            return profileInformation;
        }
    }
}
