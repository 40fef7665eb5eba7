/*
 * Localizes DrdcNetworkConnectionTypeEnum values from the DRDC Enums resources, overriding no
 * Prefix and so using the base class's own.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.DRDC;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.DRDC.v20.Enum
{
    internal class DrdcNetworkConnectionTypeEnumConverter 
        : EnumLocalizerTypeConverterBase<DrdcNetworkConnectionTypeEnum>
    {
        protected override ResourceManager ResourceManager
        {
            get { return Enums.ResourceManager; }
        }
    }
}
