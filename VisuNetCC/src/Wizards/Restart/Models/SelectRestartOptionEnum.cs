/*
 * Three options: leave protection unchanged, protect or unprotect, with string conversion routed
 * through the named converter.
 */
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;
using VisuNetCC.Wizards.Restart.Models;

namespace VisuNetCC.Wizards.Restart.Models
{
    [TypeConverter(typeof(SelectRestartOptionEnumLocalizerTypeConverter))]
    public enum SelectRestartOptionEnum
    {
        DontModify,
        Protect,
        Unprotect
    };
}
