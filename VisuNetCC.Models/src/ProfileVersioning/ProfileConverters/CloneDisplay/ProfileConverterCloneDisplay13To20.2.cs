/*
 * Takes a profile between versions 1.3 and 2.0. Upgrade adds an empty DisplayScreenDeviceName,
 * sets EnableMultiMonitor, and inserts "Plugin." after the first eight characters of Type unless
 * some casing of "plugin" is already present. Downgrade first requires a case-sensitive "Plugin."
 * in Type and leaves the profile untouched otherwise. If it passes, Downgrade removes
 * DisplayScreenDeviceName and cuts seven characters at offset eight. String errors in either
 * direction are logged and not rethrown.
 */
using System;
using System.Xml.Linq;

using VisuNetCC.Infrastructure;

namespace VisuNetCC.Models.ProfileVersioning.ProfileConverters.CloneDisplay
{
    internal class ProfileConverterCloneDisplay13To20 : ProfileConverterBase
    {
        public override Version ConvertsFromVersion
        {
            get { return new Version(1, 3); }
        }

        public override Version ConvertsToVersion
        {
            get { return new Version(2, 0); }
        }

        public override VisuNetServiceContracts.ProfileInformation Upgrade(VisuNetServiceContracts.ProfileInformation profileInformation)
        {
            // cs 6.4.0 -> 6.4.9
            // add new elements
            AddXElement("DisplayScreenDeviceName", string.Empty);
            // EnableMultiMonitor is set to true whether or not it already exists; the element
            // above is only added.
            SetXElement("EnableMultiMonitor", true);

            // cs 7.0.0
            //new model added for plugins
            try
            {
                // The lowercased comparison makes "Plugin", "plugin" or "PLUGIN" anywhere in Type
                // all count as already converted. A null Type throws into the catch below.
                if (!profileInformation.Type.ToLower().Contains("Plugin".ToLower()))
                {
                    // Offset 8 is the length of "RMShell.", so "RMShell.CloneDisplay" becomes
                    // "RMShell.Plugin.CloneDisplay". Insert throws on a Type shorter than 8, and
                    // that case is only logged.
                    var index = "RMShell.".Length;
                    profileInformation.Type = profileInformation.Type.Insert(index, "Plugin.");
                }
            }
            catch (System.Exception e)
            {
                Log.Error(this, "An error occurred during convert the profile " + profileInformation.Name + " from version " +
                            ConvertsFromVersion + " to " + ConvertsToVersion, e);
            }

            return profileInformation;
        }

        public override VisuNetServiceContracts.ProfileInformation Downgrade(VisuNetServiceContracts.ProfileInformation profileInformation)
        {
            // This check is case-sensitive and runs before any edit, so a failing profile keeps
            // DisplayScreenDeviceName as well as its Type. A null Type is not caught here.
            if (!profileInformation.Type.Contains("Plugin."))
            {
                Log.Error(this, $"Could not downgrade the profile from {ConvertsFromVersion} to {ConvertsToVersion}.", null);
                return profileInformation;
            }

            // remove elements to downgrade to 6.4.7
            RemoveXElement("DisplayScreenDeviceName");

            //remove the type prefix "Plugin."
            try
            {
                // Removing 7 characters from offset 8 reverses the insertion only when "Plugin."
                // sits right after an 8-character prefix. A Type shorter than 15 characters
                // throws, and that case is logged.
                var startIndex = "RMShell.".Length;
                var count = "Plugin.".Length;
                profileInformation.Type = profileInformation.Type.Remove(startIndex, count);
            }
            catch (System.Exception e)
            {
                Log.Error(this, "An error occurred during convert the profile " + profileInformation.Name + " from version " +
                            ConvertsFromVersion + " to " + ConvertsToVersion, e);
            }
            return profileInformation;
        }
    }
}
