/*
 * Converts this profile type between 1.1 and 1.2. Upgrading adds BlockClose false, empty
 * UserPassword, UserName and PortName elements, PortNumber 1 and UsePortNumber true, and drops
 * ConnectionBarPinned and AddAkc. Downgrading adds those two back as false and removes the six
 * newer elements, so their values are lost.
 */
using System;
using VisuNetServiceContracts;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.Raritan
{
    internal class ProfileConverterRaritan11To12 : ProfileConverterBase
    {
        public override Version ConvertsFromVersion => new Version(1, 1);
        public override Version ConvertsToVersion => new Version(1, 2);

        public override ProfileInformation Upgrade(ProfileInformation profileInformation)
        {
            AddXElement("BlockClose", false);
            // With no value the element is written empty, e.g. <UserPassword />.
            AddXElement("UserPassword");
            AddXElement("UserName");
            AddXElement("PortName");
            AddXElement("PortNumber", 1);
            AddXElement("UsePortNumber", true);
            RemoveXElement("ConnectionBarPinned");
            RemoveXElement("AddAkc");
            return profileInformation;
        }

        public override ProfileInformation Downgrade(ProfileInformation profileInformation)
        {
            AddXElement("ConnectionBarPinned", false);
            AddXElement("AddAkc", false);
            RemoveXElement("BlockClose");
            RemoveXElement("UserPassword");
            RemoveXElement("UserName");
            RemoveXElement("PortName");
            RemoveXElement("PortNumber");
            RemoveXElement("UsePortNumber");
            return profileInformation;
        }
    }
}
