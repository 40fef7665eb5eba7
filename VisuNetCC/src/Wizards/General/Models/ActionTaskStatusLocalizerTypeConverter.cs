/*
 * Localizes ActionTaskStatus values from the Enums resource set; the conversion itself comes from
 * the generic base.
 */
using System.Resources;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.Wizards.General.Models
{
    public class ActionTaskStatusLocalizerTypeConverter : EnumLocalizerTypeConverterBase<ActionTaskStatus>
    {
        protected override ResourceManager ResourceManager => Properties.Enums.ResourceManager;
    }
}
