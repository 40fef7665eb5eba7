/*
 * Builds license manager rows in one of two ways: from a stored license together with its assigned
 * device, or from a raw key checked against a list of shell versions. Both paths log and throw on
 * bad input. Both fill the type name from resources, with the enum name as fallback. An unassigned
 * license gets device id -1 and empty device fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db;
using VisuNetCC.Db.Helper;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Infrastructure.Helper;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Interfaces;
using VisuNetCC4.Shared.Services;

namespace VisuNetCC.DataTypes.LicenseItems
{
    public class LicenseManagerItemFactory : ILicenseManagerItemFactory
    {
        private readonly IDbProvider dbProvider;

        public LicenseManagerItemFactory()
        {
            // The database provider is resolved once here, and a new context is opened for each
            // call.
            dbProvider = IoC.Instance.Get<IDbProvider>();
        }

        public LicenseManagerItem CreateItemByLicenseFromDb(int licenseId)
        {
            // Ids of zero or below are rejected before the database is touched.
            if (licenseId <= 0)
            {
                Log.Error(this, "Invalid license id");
                throw new ArgumentOutOfRangeException(nameof(licenseId), "Invalid license id.");
            }

            LicenseModel license = null;
            using (var db = dbProvider.GetDb())
            {
                // The device, its offline data and its group are loaded eagerly because the
                // context is disposed before these fields are read. First throws if no license has
                // this id.
                license = db.Licenses.Include(x => x.AssignedDevice).Include(x => x.AssignedDevice.OfflineData)
                    .Include(x => x.AssignedDevice.ParentGroup).First(x => x.Id == licenseId);
            }

            // A missing resource entry for "LicenseType_" plus the type falls back to the enum
            // name. With no assigned device, the id is -1 and the device texts are null.
            return new LicenseManagerItem { LicenseId = license.Id, LicenseType = license.Type, LicenseTypeName = Db.Properties.Enums.ResourceManager.GetString($"LicenseType_{license.Type}") ?? $"{license.Type}", LicenseKey = license.Key, LicenseVersion = license.RMShellVersion, AssignedDeviceId = license?.AssignedDevice?.Id ?? -1, AssignedDeviceName = license?.AssignedDevice?.Name, AssignedDeviceDescription = license.AssignedDevice?.OfflineData?.OfflineData?.ComputerDescription, AssignedDeviceSerial = license.AssignedDevice?.OfflineData?.OfflineData?.SerialNumber, AssignedDeviceGroup = license.AssignedDevice?.ParentGroup?.Name };
        }

        public LicenseManagerItem CreateItemByLicenseKey(string licenseKey, List<Version> shellVersions)
        {
            // An empty key is also reported as ArgumentNullException.
            if (string.IsNullOrEmpty(licenseKey))
            {
                Log.Error(this, "License Key is null.");
                throw new ArgumentNullException(nameof(licenseKey));
            }

            string licenseKeyNormalized = LicenseHelper.NormalizeLicenseKey(licenseKey);

            Version shellVersion = null;
            var type = LicenseType.Invalid;
            var isFound = false;

            // Versions are tried in list order, and the first one that yields neither
            // WrongShellVersion nor Invalid wins. For [a, b], where a gives WrongShellVersion and
            // b a valid type, b is used and the loop stops.
            foreach (var version in shellVersions)
            {
                var licenseInformation = LicenseInformationService.GetLicenseInformation(licenseKeyNormalized, version);
                if (licenseInformation != VisuNetServiceContracts.LicenseInfoEnum.WrongShellVersion && licenseInformation != VisuNetServiceContracts.LicenseInfoEnum.Invalid)
                {
                    isFound = true;
                    type = LicenseTypeMapper.MapLicenseInfoEnumToLicenseType(licenseInformation);
                    shellVersion = version;
                    break;
                }
            }

            // Also reached when the version list is empty.
            if (isFound == false)
            {
                Log.Error(this, "Could not find the license type and version.");
                throw new LicenseManagerItemFactoryInvalidDataException("Could not find the license type and version.");
            }

            // The new item is unassigned and has no issue. shellVersion is non-null here because
            // isFound is only set together with it.
            return new LicenseManagerItem
            {
                LicenseKey = licenseKeyNormalized,
                LicenseType = type,
                LicenseTypeName = Db.Properties.Enums.ResourceManager.GetString($"LicenseType_{type}") ?? $"{type}",
                LicenseVersion = shellVersion.ToString(),                
                AssignedDeviceId = -1,
                AssignedDeviceDescription = null,
                AssignedDeviceGroup = null,
                AssignedDeviceName = null,
                AssignedDeviceSerial = null,
                IssueDescription = null,
                LicenseManagerItemIssueType = LicenseManagerItemIssueType.None
            };
        }
    }
}
