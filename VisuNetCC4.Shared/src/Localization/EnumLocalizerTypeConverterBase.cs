using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace VisuNetCC4.Shared.Localization
{
    /// <summary>
    /// Shows each member of <typeparamref name="TEnum"/> by the resource "Prefix_Member" of the
    /// derived class's resource table, and reads such a text back to the member. A member without
    /// a resource shows by its own name. The prefix is the enum type's name unless overridden.
    /// Texts come in the UI culture, as the generated resource classes give them.
    /// </summary>
    public abstract class EnumLocalizerTypeConverterBase<TEnum> : EnumConverter where TEnum : struct, Enum
    {
        protected EnumLocalizerTypeConverterBase() : base(typeof(TEnum))
        {
        }

        protected abstract ResourceManager ResourceManager { get; }

        protected virtual string Prefix => typeof(TEnum).Name;

        /// <summary>
        /// Text of <paramref name="value"/> through the converter that the enum type names in its
        /// TypeConverter attribute.
        /// </summary>
        public static string ConvertToString(TEnum value)
        {
            return TypeDescriptor.GetConverter(typeof(TEnum)).ConvertToString(value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is TEnum member && Enum.IsDefined(typeof(TEnum), member))
            {
                return GetText(member.ToString()) ?? member.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                foreach (string name in Enum.GetNames(typeof(TEnum)))
                {
                    if (text == GetText(name))
                    {
                        return Enum.Parse(typeof(TEnum), name);
                    }
                }
            }

            return base.ConvertFrom(context, culture, value);
        }

        private string GetText(string memberName)
        {
            try
            {
                return ResourceManager?.GetString(Prefix + "_" + memberName);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }
    }
}
