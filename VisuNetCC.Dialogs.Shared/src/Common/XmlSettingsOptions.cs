/*
 * Flag options and the attribute that marks a view model property for the XML load and save
 * passes. The options constructor turns the flags into three settings: IsEncrypted; Priority,
 * which orders loading; and IsRequired, which is on unless Optional is set.
 */
using System;

namespace VisuNetCC.Dialogs.Shared.Common
{
    [Flags]
    public enum XmlSettingsOptions
    {
        Encrypted = (1 << 0),
        LoadFirst = (1 << 1),
        LoadLast  = (1 << 2),
        Optional  = (1 << 3),
    }

    /// <summary>
    ///  Some properties are required to be there when the view model loads, others are not.
    ///  The "IsRequired" property specifies that.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class XmlSettingAttribute : Attribute
    {
        public bool IsEncrypted { get; private set; }

        public bool IsRequired { get; private set; }

        public int Priority { get; private set; }

        /// <summary>
        /// Only the two-argument constructor sets Default. It is kept as text and parsed by the
        /// property's load transform.
        /// </summary>
        public bool HasDefault => (Default != null);

        public string Default { get; }

        #region Constructors

        /// <summary>
        ///  Intended as protected.
        /// </summary>
        public XmlSettingAttribute()
        {
            // Used without arguments, the attribute means required, not encrypted, priority 0 and
            // no default.
            IsRequired = true;
        }

        public XmlSettingAttribute(XmlSettingsOptions options)
        {
            SetEncrypted(options);
            SetPriority(options);
            SetRequired(options);
        }

        public XmlSettingAttribute(XmlSettingsOptions options, string @default)
            : this(options)
        {
            Default = @default;
        }

        #endregion

        #region Helpers

        void SetEncrypted(XmlSettingsOptions options) => IsEncrypted = options.HasFlag(XmlSettingsOptions.Encrypted);

        void SetPriority(XmlSettingsOptions options)
        {
            // LoadFirst is checked first, so LoadFirst | LoadLast still gives -1.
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

        void SetRequired(XmlSettingsOptions options) => IsRequired = !options.HasFlag(XmlSettingsOptions.Optional);

        #endregion
    }
}
