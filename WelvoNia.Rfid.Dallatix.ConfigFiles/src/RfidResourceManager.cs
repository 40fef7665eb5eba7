using System;
using WelvoNia.Rfid.Dallatix.ConfigFiles.Properties;

namespace WelvoNia.Rfid.Dallatix.ConfigFiles
{
    public static class RfidResourceManager
    {
        public static string GetFirmwareVersion()
        {
            return BixStrings.ResourceManager.GetString("FirmwareVersion");
        }

        /// <summary>
        /// Returns the friendly name for the config from the resources of the current UI language,
        /// or the config name itself if no friendly name exists.
        /// </summary>
        public static string GetFriendlyName(string configName)
        {
            // A missing resource returns null, so the config name itself becomes the display text;
            // an empty string stored in resources would be returned as is.
            return BixStrings.ResourceManager.GetString(configName + "_FriendlyName") ?? configName;
        }

        public static string GetHelpTextAppFromConfig(string configName)
        {
            // Callers pass the config file name including ".bix", since resource keys keep the
            // dot, as in "TWN4_xCx464_STD204_Multi_CDC_Standard.bix_HelpText".
            return BixStrings.ResourceManager.GetString(configName + "_HelpText") ?? BixStrings.Default_HelpText;
        }

        public static string GetConnectionTypeHelpText(string configName)
        {
            return BixStrings.ResourceManager.GetString(configName + "_ConnectionTypeText") ?? BixStrings.Default_ConnectionTypeText;
        }

        /// <summary>
        /// This will return the Readable ShortDescription Contained in ReaderConfig From a String.
        /// If no ShortDescription exists, it returns ConnectionTypeHelpText.
        /// </summary>
        public static string GetShortDescriptionFromFromConfig(string configName)
        {
            // With no short description, falls back to the connection-type text, which itself
            // falls back to the default, so the result is never the config name.
            return BixStrings.ResourceManager.GetString(configName + "_ShortDescription")
                ?? GetConnectionTypeHelpText(configName);
        }
    }
}
