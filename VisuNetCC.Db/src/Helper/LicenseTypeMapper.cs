namespace VisuNetCC.Db.Helper;

using System;
using Models;
using VisuNetServiceContracts;

/// <summary>
///     Maps the licence information of a key to the stored <see cref="LicenseType" />.
/// </summary>
public static class LicenseTypeMapper
{
    /// <exception cref="ArgumentOutOfRangeException">The information is no complete licence state.</exception>
    public static LicenseType MapLicenseInfoEnumToLicenseType(LicenseInfoEnum licenseInfo)
    {
        var type = (LicenseType)(int)licenseInfo;
        if (type == LicenseType.Invalid || !Enum.IsDefined(typeof(LicenseType), type))
        {
            throw new ArgumentOutOfRangeException(nameof(licenseInfo), licenseInfo, "No licence type for this licence information.");
        }

        return type;
    }
}
