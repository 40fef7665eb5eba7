using System;
using System.Windows.Markup;

namespace VisuNetCC.Dialogs.Shared
{
    /// <summary>
    /// The members of an enum, as the items of an editor's list. Each item shows through the
    /// enum's TypeConverter, so localized names appear where the enum has a converter.
    /// </summary>
    public class EnumValuesExtension : MarkupExtension
    {
        public EnumValuesExtension(Type enumType)
        {
            EnumType = enumType;
        }

        public Type EnumType { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider) => Enum.GetValues(EnumType);
    }
}
