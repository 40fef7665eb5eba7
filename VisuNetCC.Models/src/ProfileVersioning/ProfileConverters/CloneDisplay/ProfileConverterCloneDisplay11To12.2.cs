/*
 * Moves a profile between versions 1.1 and 1.2 through the inherited element helpers. Upgrade adds
 * BlockClose with the value false and removes ConnectionBarPinned. Downgrade restores
 * ConnectionBarPinned as false and removes BlockClose. Both methods hand back the same
 * profileInformation instance they received.
 */
using System;

using VisuNetCC.Infrastructure;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.CloneDisplay
{
    internal class ProfileConverterCloneDisplay11To12 : ProfileConverterBase
    {
        public override Version ConvertsFromVersion
        {
            get { return new Version(1, 1); }
        }

        public override Version ConvertsToVersion
        {
            get { return new Version(1, 2); }
        }

        public override VisuNetServiceContracts.ProfileInformation Upgrade(VisuNetServiceContracts.ProfileInformation profileInformation)
        {
            // add new elements
            AddXElement("BlockClose", false);
            // remove no longer needed elements
            RemoveXElement("ConnectionBarPinned");

            // The returned value is the argument itself; any change reaches it only through the
            // helpers.
            return profileInformation;
        }

        public override VisuNetServiceContracts.ProfileInformation Downgrade(VisuNetServiceContracts.ProfileInformation profileInformation)
        {
            // re-add needed
            AddXElement("ConnectionBarPinned", false);
            // remove new elements
            RemoveXElement("BlockClose");

            return profileInformation;
        }
    }
}
