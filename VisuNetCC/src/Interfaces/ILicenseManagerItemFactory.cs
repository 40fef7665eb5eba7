using System.Collections.Generic;
using VisuNetCC.DataTypes.LicenseItems;

namespace VisuNetCC.Interfaces
{
    /// <summary>
    /// Factory to create instances of LicenseManagerItems.
    /// </summary>
    public interface ILicenseManagerItemFactory
    {
        /// <summary>
        /// Creates a LicenseManagerItem by a LicenseKey.
        /// </summary>
        /// <param name="licenseKey">licenseKey.</param>
        /// <param name="allowedShellVersions">Shell Types which are allowed.</param>
        LicenseManagerItem CreateItemByLicenseKey(string licenseKey, List<System.Version> allowedShellVersions);

        /// <summary>
        /// Creates a LicenseManagerItem by a LicenseId.
        /// </summary>
        /// <param name="licenseId">licenseId.</param>
        LicenseManagerItem CreateItemByLicenseFromDb(int licenseId);
    }
}
