/*
 * Localizes DrdcApplyWindowsKeyCombinationsEnum values through the shared enum-localizer base,
 * supplying the Enums resource manager from the RDPClient resources and the prefix string
 * ApplyWindowsKeyCombinationsEnum.
 */
using System;
using System.Resources;
using VisuNetCC.Resources.RMShell5.RDPClient;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.DRDC.v20.Enum
{
    internal class DrdcApplyWindowsKeyCombinationsEnumConverter 
        : EnumLocalizerTypeConverterBase<DrdcApplyWindowsKeyCombinationsEnum>
    {
        protected override ResourceManager ResourceManager
        {
            get { return Enums.ResourceManager; }
        }

        protected override string Prefix
        {
            get { return "ApplyWindowsKeyCombinationsEnum"; }
        }
    }
}
