/*
 * Restart options for protection: leave it unchanged, turn it on, or turn it off.
 */
using System.ComponentModel;
using VisuNetCC.Services.Localization;
using VisuNetCC.Wizards.General.Stores;
using VisuNetRMShell4ServiceClient.Interfaces.Models.RestartModel;

namespace VisuNetCC.Wizards.Restart.Models
{
    /// <summary>
    /// Conversion through TypeDescriptor, such as to display text, goes through this converter.
    /// </summary>
    [TypeConverter(typeof(SelectRestartOptionEnumLocalizerTypeConverter))]
    public enum SelectRestartOptionEnum
    {
        DontModify,
        Protect,
        Unprotect
    }
}
