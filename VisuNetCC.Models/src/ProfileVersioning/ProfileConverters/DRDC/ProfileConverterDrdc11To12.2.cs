/*
 * Takes a profile between versions 1.1 and 1.2 by adding or removing 23 settings elements through
 * the inherited helpers. Upgrade adds these 23 settings, each with a default, and drops
 * ConnectionBarPinned. Downgrade re-adds ConnectionBarPinned as false and removes the same 23
 * names. The profile instance passed in is the one returned.
 */
using System;

using VisuNetCC.Infrastructure;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.DRDC
{
    internal class ProfileConverterDrdc11To12 : ProfileConverterBase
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
            // Boolean defaults in this list are stored as the values written here: false for the
            // feature flags and redirections, true for the display and compression options.
            AddXElement("ConnectToAdministerServer", false);
            // Numeric settings are added as integers; the remote port starts at 3389.
            AddXElement("RemotePort", 3389);
            // Settings with a fixed set of choices are stored as their name text, such as
            // "HighestQuality32", so these literals must match the names the reader of the profile
            // expects.
            AddXElement("ColorDepth", "HighestQuality32");
            AddXElement("ApplyWindowsKeyCombinations", "OnTheRemoteComputer");
            // Every Redirect setting starts as false, so an upgraded profile redirects nothing
            // until it is changed.
            AddXElement("RedirectPrinters", false);
            AddXElement("RedirectClipboard", false);
            AddXElement("RedirectSmartCards", false);
            AddXElement("RedirectPorts", false);
            AddXElement("RedirectDrives", false);
            AddXElement("RedirectPnpDevices", false);
            // Text choice, like ColorDepth and AudioMode; "NoAuthentication" is the starting
            // value.
            AddXElement("AuthenticationLevel", "NoAuthentication");
            AddXElement("NetworkConnectionType", "LowSpeedBroadband");
            // Integer setting with a starting value of 5.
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

            // Removal comes after all the additions; the two sets of names do not overlap, so the
            // order between them does not matter.
            RemoveXElement("ConnectionBarPinned");

            return profileInformation;
        }

        public override VisuNetServiceContracts.ProfileInformation Downgrade(VisuNetServiceContracts.ProfileInformation profileInformation)
        {
            //.. re-add needed
            AddXElement("ConnectionBarPinned", false);

            // remove new elements
            RemoveXElement("BlockClose");
            // Each name here must match a name added in Upgrade. The two lists hold the same 23
            // names, and a new setting needs an entry in both.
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

            // Same instance returned; the element tree edits are the only changes.
            return profileInformation;
        }
    }
}
