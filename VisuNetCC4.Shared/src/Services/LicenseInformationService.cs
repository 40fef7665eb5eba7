// Stand-in for the licence key decoder, which is not in the code. It refuses every key: no key
// is valid and no key grants anything (LicenseInfoEnum.None), whatever the key, version or date.
using System;
using VisuNetServiceContracts;

namespace VisuNetCC4.Shared.Services
{
    public class LicenseInformationService
    {
        public static bool IsValidLicense(string licenseKey, Version shellVersion)
        {
            return false;
        }

        public static LicenseInfoEnum GetLicenseInformation(string licenseKey, Version shellVersion)
        {
            return LicenseInfoEnum.None;
        }
    }
}
