using System;

namespace VisuNetCC.ProfileDialogs.Common
{

    /// <summary>
    /// Attribute connects a ViewModel's property to the corresponding XML element
    /// in the OfflineData.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class XmlSettingAttribute : Attribute
    {
        /// <summary>
        /// When true, the value is stored Base64-encoded and encrypted in the XML.
        /// </summary>
        public bool IsEncrypted { get; private set; }

        /// <summary>
        /// If this XML setting is for an action, is it required that the
        /// action is set?  Most actions have a boolean value that determines
        /// if the action is enabled or not.
        /// </summary>
        public bool IsRequired { get; private set; }

        /// <summary>
        /// Sorts the load order: LoadFirst is -1, the default is 0 and LoadLast is 1. When both
        /// flags are set, LoadFirst wins.
        /// </summary>
        public int Priority { get; private set; }

        /// <summary>
        /// Indicates if this property has a tag in the Xml string that is missing
        /// from an initial configuration file. Tags like this will not break if
        /// the tag is missing, but will write a new tag into the offlineData if
        /// its not present.
        /// This flag tells AutoLoadProperties to load the property with a default
        /// without breaking if the tag isn't already present.
        /// </summary>
        public bool HasDefault => Default != null;

        public string Default { get; }

        /// <summary>
        /// With no options, the setting is required, unencrypted, has priority 0 and has no
        /// default.
        /// </summary>
        public XmlSettingAttribute()
        {
            IsRequired = true;
        }

        public XmlSettingAttribute(XmlSettingsOptions options)
        {
            SetEncrypted(options);
            SetPriority(options);
            SetRequired(options);
        }

        /// <summary>
        /// A non-null default is used only when the XML element is missing. This lets old XML files
        /// gain the new tag on their next save.
        /// </summary>
        public XmlSettingAttribute(XmlSettingsOptions options, string @default)
            : this(options)
        {
            Default = @default;
        }

        private void SetEncrypted(XmlSettingsOptions options) { IsEncrypted = options.HasFlag(XmlSettingsOptions.Encrypted); }

        private void SetPriority(XmlSettingsOptions options)
        {
            if (options.HasFlag(XmlSettingsOptions.LoadFirst))
            {
                Priority = -1;
            }
            else if (options.HasFlag(XmlSettingsOptions.LoadLast))
            {
                Priority = 1;
            }
            else
            {
                Priority = 0;
            }
        }

        private void SetRequired(XmlSettingsOptions options) { IsRequired = !options.HasFlag(XmlSettingsOptions.Optional); }
    }

}
