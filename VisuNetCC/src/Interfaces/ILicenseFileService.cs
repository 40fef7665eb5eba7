using System.Collections.Generic;
using System.IO;
using VisuNetCC.DataTypes;
using VisuNetCC.DataTypes.LicenseItems;

namespace VisuNetCC.Interfaces
{
    /// <summary>
    /// Provided capability to handle license files.
    /// </summary>
    public interface ILicenseFileService
    {
        /// <summary>
        /// Imports the given license file and return a list like items.
        /// </summary>
        /// <param name="licenseFilePath">File path tof the license file.</param>
        List<LicenseManagerItem> ImportLicenseFile(string licenseFilePath);

        /// <summary>
        /// Exports a list of license items to the specified license file.
        /// </summary>
        /// <param name="licenseFilePath">File path to the license file.</param>
        /// <param name="licenses">Licenses</param>
        void ExportLicenseFile(string licenseFilePath, List<LicenseManagerItem> licenses);
    }
}
