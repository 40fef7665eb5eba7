/*
 * Localizes DrdcAuthenticationLevelEnum values through the enum-localizer base, reading from the
 * DRDC Enums resources with the prefix AuthenticationLevelEnum.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.DRDC;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.DRDC.v20.Enum
{
    internal class DrdcAuthenticationLevelEnumConverter 
        : EnumLocalizerTypeConverterBase<DrdcAuthenticationLevelEnum>
    {
        protected override ResourceManager ResourceManager
        {
            get { return Enums.ResourceManager; }
        }

        protected override string Prefix { get { return "AuthenticationLevelEnum"; }}
    }
}
