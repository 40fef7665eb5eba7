/*
 * Converts DRDC profiles between 1.1 and 1.2. Upgrade adds 23 settings with fixed defaults and
 * removes ConnectionBarPinned. Downgrade adds ConnectionBarPinned back as false and removes the
 * same 23 names, so the two methods are exact mirrors and values chosen at 1.2 are lost on the way
 * down.
 */
using System;

using VisuNetServiceContracts;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.DRDC
{
    internal class ProfileConverterDrdc11To12 : ProfileConverterBase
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
            // Each element added in this list needs a matching RemoveXElement in Downgrade, and
            // vice versa. The two groups here line up one to one with the two groups there.
            AddXElement("BlockClose", false);
            AddXElement("ConnectToAdministerServer", false);
            // RemotePort is passed as an int, and the enumeration-like choices such as ColorDepth
            // as plain strings, so the XML holds their text, e.g. <RemotePort>3389</RemotePort>.
            AddXElement("RemotePort", 3389);
            AddXElement("ColorDepth", "HighestQuality32");
            AddXElement("ApplyWindowsKeyCombinations", "OnTheRemoteComputer");
            AddXElement("RedirectPrinters", false);
            AddXElement("RedirectClipboard", false);
            AddXElement("RedirectSmartCards", false);
            AddXElement("RedirectPorts", false);
            AddXElement("RedirectDrives", false);
            AddXElement("RedirectPnpDevices", false);
            AddXElement("AuthenticationLevel", "NoAuthentication");

            // The second group is mostly booleans set to true, plus a reconnect limit of 5 and two
            // string choices.
            AddXElement("NetworkConnectionType", "LowSpeedBroadband");
            AddXElement("MaxReconnectAttempts", 5);
            AddXElement("EnableCredSspSupport", true);
            AddXElement("DesktopBackgroundEnabled", true);
            AddXElement("FontSmoothingEnabled", true);
            AddXElement("DesktopCompositionEnabled", true);
            AddXElement("ShowWindowContentsWhileDraggingEnabled", true);
            AddXElement("MenuAndWindowAnimationEnabled", true);
            AddXElement("VisualStylesEnabled", true);
            AddXElement("EnableCompression", true);
            AddXElement("AudioMode", "PlayOnThisComputer");

            RemoveXElement("ConnectionBarPinned");

            return profileInformation;
        }

        public override ProfileInformation Downgrade(ProfileInformation profileInformation)
        {
            // Restored as false whatever it was before the upgrade, because Upgrade discarded the
            // old value.
            AddXElement("ConnectionBarPinned", false);

            // Each removal here undoes one addition in Upgrade, in the same order.
            RemoveXElement("BlockClose");
            RemoveXElement("ConnectToAdministerServer");
            RemoveXElement("RemotePort");
            RemoveXElement("ColorDepth");
            RemoveXElement("ApplyWindowsKeyCombinations");
            RemoveXElement("RedirectPrinters");
            RemoveXElement("RedirectClipboard");
            RemoveXElement("RedirectSmartCards");
            RemoveXElement("RedirectPorts");
            RemoveXElement("RedirectDrives");
            RemoveXElement("RedirectPnpDevices");
            RemoveXElement("AuthenticationLevel");

            RemoveXElement("NetworkConnectionType");
            RemoveXElement("MaxReconnectAttempts");
            RemoveXElement("EnableCredSspSupport");
            RemoveXElement("DesktopBackgroundEnabled");
            RemoveXElement("FontSmoothingEnabled");
            RemoveXElement("DesktopCompositionEnabled");
            RemoveXElement("ShowWindowContentsWhileDraggingEnabled");
            RemoveXElement("MenuAndWindowAnimationEnabled");
            RemoveXElement("VisualStylesEnabled");
            RemoveXElement("EnableCompression");
            RemoveXElement("AudioMode");

            return profileInformation;
        }
    }
}
