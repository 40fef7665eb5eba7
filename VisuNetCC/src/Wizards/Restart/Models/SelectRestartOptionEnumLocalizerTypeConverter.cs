/*
 * Gives the enum localizer the application's string resources for displaying
 * SelectRestartOptionEnum values.
 */
using VisuNetCC4.Shared.Localization;
using System.Resources;

namespace VisuNetCC.Wizards.Restart.Models
{
    public class SelectRestartOptionEnumLocalizerTypeConverter : EnumLocalizerTypeConverterBase<SelectRestartOptionEnum>
    {
        protected override ResourceManager ResourceManager => VisuNetCC.Properties.Strings.ResourceManager;
    }
}
