namespace VisuNetCC.Db.Models;

using System.ComponentModel;

/// <summary>
///     The type of a stored licence. The values are those of the complete licence states of
///     <see cref="VisuNetServiceContracts.LicenseInfoEnum" />.
/// </summary>
[TypeConverter(typeof(LicenseTypeConverter))]
public enum LicenseType
{
    Invalid = 0x901,
    Pro = 0xB00,
    DemoPro = 0x8B00,
    CC = 0xD00,
    DemoCC = 0x8D00,
    DRDC = 0x1900,
    DemoDRDC = 0x9900,
    Development = 0xFF00,
}
