/*
 * Keeps license records in the database in step with the license keys stored in each device's
 * offline data, and sends a messenger notification for each change. Every operation opens its own
 * short-lived Db context from the provider. Entities loaded in one context are often written back
 * through another with Update. Adding validates a key against versions 6.0 then 5.0 before saving
 * it. Assigning and unassigning edit both the license's AssignedDevice link and the device's key
 * array, marking the offline data dirty. Scanning compares a device's stored keys with the
 * licenses linked to it and adds, relinks or detaches records to match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db;
using VisuNetCC.Db.Helper;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Infrastructure.Helper;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC4.Shared.Services;
using VisuNetServiceContracts;

namespace VisuNetCC.Services
{
    public class LicenseService : ILicenseService
    {
        private readonly IDbProvider dbProvider;
        private readonly IMessenger messenger;
        /// <summary>
        /// AddLicense tries these in order and takes the first version whose check does not report
        /// WrongShellVersion.
        /// </summary>
        private readonly List<Version> compatibleVersions = new List<Version> { new Version(6, 0), new Version(5, 0) };

        public LicenseService()
        {
            dbProvider = IoC.Instance.Get<IDbProvider>();
            messenger = IoC.Instance.Get<IMessenger>();
        }

        public void ScanForNewLicensesOnAllDevices()
        {
            List<int> allDevicesId = new List<int>();

            using (Db.Db db = dbProvider.GetDb())
            {
                // The ids are read and the context is closed before scanning, because each scan
                // opens contexts of its own.
                allDevicesId = db.Devices.Select(d => d.Id).ToList();
            }

            foreach (int deviceId in allDevicesId)
            {
                ScanForNewLicensesOnDevice(deviceId);
            }
        }

        public void ScanForNewLicensesOnDevice(int deviceId)
        {
            // all license keys on the device
            List<string> keysOnDevice = new List<string>();
            
            // all license on the device in the database
            List<LicenseModel> licensesInDatabaseAndOnDevice = new List<LicenseModel>();

            // all license keys which are on the device but not assigned to it in the database
            List<string> keysOnlyInDatabase = new List<string>();
            
            // all existing license ids which are assigned to the device, but it's not on the device anymore
            List<int> licensesToBeRemoved = new List<int>();
            using (Db.Db db = dbProvider.GetDb())
            {
                // First throws InvalidOperationException when no device has this id, so the null
                // checks below guard only the nested offline data and its key array.
                DeviceModel deviceFromDb = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);

                if (deviceFromDb != null && deviceFromDb.OfflineData != null && deviceFromDb.OfflineData.OfflineData != null && deviceFromDb.OfflineData.OfflineData.LicenseKeys != null)
                {
                    foreach (string keyOnDevice in deviceFromDb.OfflineData.OfflineData.LicenseKeys)
                    {
                        // Keys are normalized so they compare equal to stored license keys, which
                        // AddLicense saves in normalized form.
                        keysOnDevice.Add(LicenseHelper.NormalizeLicenseKey(keyOnDevice));
                    }
                }

                licensesInDatabaseAndOnDevice = db.Licenses.Include(x => x.AssignedDevice).Where(x => x.AssignedDevice.Id == deviceFromDb.Id).ToList();
            }

            foreach (string currentLicenseOnDevice in keysOnDevice)
            {
                // Example: device keys {A, B} and linked licenses {B, C}. A is collected here to
                // be added, C is collected below for detaching, and B is left alone. The stored
                // Key is compared as it is, without normalizing.
                if (licensesInDatabaseAndOnDevice.All(x => x.Key != currentLicenseOnDevice))
                {
                    keysOnlyInDatabase.Add(currentLicenseOnDevice);
                }
            }

            foreach (LicenseModel licenseInDatabase in licensesInDatabaseAndOnDevice)
            {
                if (!keysOnDevice.Contains(licenseInDatabase.Key))
                {
                    licensesToBeRemoved.Add(licenseInDatabase.Id);
                }
            }

            foreach (string currentToBeAdded in keysOnlyInDatabase)
            {
                // A record with the same key and no device is reused. Otherwise a new record is
                // validated and created, and an invalid key throws there, ending the scan with
                // earlier changes already saved.
                int licenseId = CheckIfTheLicenseAlreadyExistAndIsFree(currentToBeAdded);

                if (licenseId != -1)
                {
                    AssignLicenseToDevice(licenseId, deviceId);
                }
                else
                {
                    AddLicenseWithDeviceLink(currentToBeAdded, deviceId);
                }
            }

            foreach (int toBeRemoved in licensesToBeRemoved)
            {
                // Only the database link is cleared; the device's key array is not rewritten,
                // because the key is already absent from it.
                RemoveAssignedDeviceFromLicense(toBeRemoved);
            }
        }

        public int AddLicense(string licenseKey)
        {
            LicenseType type;
            Version validationVersion = null;
            string normalizedLicenseKey = LicenseHelper.NormalizeLicenseKey(licenseKey);
            LicenseModel license;
            try
            {
                LicenseInfoEnum licenseVersion = LicenseInfoEnum.Invalid;
                // Example: for a key made for 5.0, the 6.0 check reports WrongShellVersion and 5.0
                // returns a type, so validationVersion becomes 5.0. If every version reports
                // WrongShellVersion, validationVersion stays null and the check after the try
                // block throws.
                foreach (Version version in compatibleVersions)
                {
                    licenseVersion = LicenseInformationService.GetLicenseInformation(normalizedLicenseKey, version);
                    if (licenseVersion != LicenseInfoEnum.WrongShellVersion)
                    {
                        validationVersion = version;
                        break;
                    }
                }

                if (licenseVersion == LicenseInfoEnum.Invalid)
                {
                    throw new LicenseServiceInvalidLicenseException("Invalid license detected.");
                }

                type = LicenseTypeMapper.MapLicenseInfoEnumToLicenseType(licenseVersion);
            }
            catch (LicenseServiceInvalidLicenseException)
            {
                // The service's own exception passes through unchanged. Any other exception from
                // the information service or the mapper is wrapped, so callers see a single
                // exception type.
                throw;
            }
            catch (Exception ex)
            {
                throw new LicenseServiceInvalidLicenseException("Invalid license detected.", ex);
            }

            if (validationVersion == null)
            {
                throw new LicenseServiceInvalidLicenseException("Invalid license detected. Could not found version");
            }

            // The key is stored normalized, and RMShellVersion holds the version text, for example
            // "5.0".
            license = new LicenseModel() { Key = normalizedLicenseKey, Type = type, RMShellVersion = validationVersion.ToString() };
            using (Db.Db db = dbProvider.GetDb())
            {
                db.Licenses.Add(license);
                db.SaveChanges();
            }

            // license.Id is read after SaveChanges, so it carries the id the database assigned on
            // insert.
            messenger.Send(new DbLicenseModelChangedMessage(license.Id, LicenseChangeType.Add));
            return license.Id;
        }

        public void RemoveLicense(int licenseId)
        {
            // Unassigning first also removes the key from the device's offline data and notifies
            // the device. If that throws, for example when the device has no offline data, the
            // record is not deleted.
            UnassignLicenseFromDevice(licenseId);

            using (Db.Db db = dbProvider.GetDb())
            {
                LicenseModel licenseFromDb = db.Licenses.Include(x => x.AssignedDevice).First(x => x.Id == licenseId);
                licenseId = licenseFromDb.Id;
                db.Licenses.Remove(licenseFromDb);
                db.SaveChanges();
            }

            messenger.Send(new DbLicenseModelChangedMessage(licenseId, LicenseChangeType.Delete));
        }

        public void AssignLicenseToDevice(int licenseId, int deviceId)
        {
            DeviceModel deviceFromDb;
            LicenseModel licenseFromDb;
            // Both entities come from a context that is disposed at once. They are changed
            // detached and written back through Update in a new context below.
            using (Db.Db db = dbProvider.GetDb())
            {
                deviceFromDb = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);
                licenseFromDb = db.Licenses.Include(x => x.AssignedDevice).First(x => x.Id == licenseId);
            }

            if (deviceFromDb.OfflineData == null || deviceFromDb.OfflineData.OfflineData == null)
            {
                throw new LicenseServiceAssignFailedException("The offline data are null. You cannot assign a license to this device.");
            }

            // A license linked to another device is first removed from that device's key array and
            // link. A license already on this device skips this step.
            if (licenseFromDb.AssignedDevice != null && licenseFromDb.AssignedDevice.Id != deviceId)
            {
                UnassignLicenseFromDevice(licenseId);
            }

            // The existing keys are normalized, and the license key is appended only when absent,
            // so assigning twice leaves a single entry. A null key array starts as an empty list.
            List<string> licenses = deviceFromDb?.OfflineData?.OfflineData?.LicenseKeys == null
                                        ? new List<string>()
                                        : deviceFromDb.OfflineData.OfflineData.LicenseKeys.Select(
                                            x =>
                                                {
                                                    x = LicenseHelper.NormalizeLicenseKey(x);
                                                    return x;
                                                }).ToList();
            if (!licenses.Contains(licenseFromDb.Key))
            {
                licenses.Add(licenseFromDb.Key);
            }

            deviceFromDb.OfflineData.OfflineData.LicenseKeys = licenses.ToArray();
            // The dirty flag on the offline data is set together with the new key array; both are
            // saved below.
            deviceFromDb.OfflineData.IsDirty = true;
            licenseFromDb.AssignedDevice = deviceFromDb;
            using (Db.Db db = dbProvider.GetDb())
            {
                db.OfflineData.Update(deviceFromDb.OfflineData);
                db.Licenses.Update(licenseFromDb);
                db.SaveChanges();
            }

            // The device message is sent before the license message, both only after the save
            // succeeds.
            messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));
            messenger.Send(new DbLicenseModelChangedMessage(licenseId, LicenseChangeType.Modified));
        }

        public void UnassignLicenseFromDevice(int licenseId)
        {
            int deviceId = -1;
            using (Db.Db db = dbProvider.GetDb())
            {
                LicenseModel licenseFromDb = db.Licenses.Include(x => x.AssignedDevice).First(x => x.Id == licenseId);
                if (licenseFromDb.AssignedDevice == null)
                {
                    Log.Debug(this, "License already unassigned.");
                    // Returns without saving or sending messages when the license has no device.
                    return;
                }

                DeviceModel deviceFromDb = db.Devices.Include(x => x.OfflineData).First(x => x.Id == licenseFromDb.AssignedDevice.Id);
                deviceId = deviceFromDb.Id;
                if (deviceFromDb.OfflineData == null || deviceFromDb.OfflineData.OfflineData == null)
                {
                    throw new LicenseServiceUnassignFailedException("The offline data are null. You cannot unassign a license to this device.");
                }

                List<string> licensesToSave = new List<string>();
                foreach (string licenseKey in deviceFromDb.OfflineData.OfflineData.LicenseKeys)
                {
                    string normalizedKey = LicenseHelper.NormalizeLicenseKey(licenseKey);
                    // Every entry equal to the license key after normalizing is dropped, and the
                    // kept keys are written back normalized. Example: keys {a, B, a} with license
                    // key a become {B}.
                    if (!string.Equals(LicenseHelper.NormalizeLicenseKey(licenseFromDb.Key), normalizedKey))
                    {
                        licensesToSave.Add(normalizedKey);
                    }
                }

                deviceFromDb.OfflineData.OfflineData.LicenseKeys = licensesToSave.ToArray();
                deviceFromDb.OfflineData.IsDirty = true;
                licenseFromDb.AssignedDevice = null;
                db.OfflineData.Update(deviceFromDb.OfflineData);
                db.Licenses.Update(licenseFromDb);
                // Unlike assigning, all changes here are tracked and saved in the same context
                // that loaded them.
                db.SaveChanges();
            }

            messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));
            messenger.Send(new DbLicenseModelChangedMessage(licenseId, LicenseChangeType.Modified));
        }

        public void UnassignAllLicenseOfADevice(int deviceId)
        {
            List<int> licensesToBeRemoved = new List<int>();
            using (Db.Db db = dbProvider.GetDb())
            {
                // Ids are collected first; each license is then unassigned in its own context and
                // sends its own pair of messages.
                licensesToBeRemoved = db.Licenses.Include(x => x.AssignedDevice).Where(x => x.AssignedDevice.Id == deviceId).Select(x => x.Id).ToList();
            }

            foreach (int licenseId in licensesToBeRemoved)
            {
                UnassignLicenseFromDevice(licenseId);
            }
        }

        private void AddLicenseWithDeviceLink(string licenseKey, int deviceId)
        {
            // AddLicense saves the record and announces an Add. A second context then links it to
            // the device and announces a Modified. The device's key array is left as is, since the
            // key came from it.
            int licenseId = AddLicense(licenseKey);
            using (Db.Db db = dbProvider.GetDb())
            {
                DeviceModel device = db.Devices.First(x => x.Id == deviceId);
                LicenseModel license = db.Licenses.Include(x => x.AssignedDevice).First(x => x.Id == licenseId);
                license.AssignedDevice = device;
                db.Licenses.Update(license);
                db.SaveChanges();
            }

            messenger.Send(new DbLicenseModelChangedMessage(licenseId, LicenseChangeType.Modified));
        }

        private void RemoveAssignedDeviceFromLicense(int licenseId)
        {
            using (Db.Db db = dbProvider.GetDb())
            {
                LicenseModel licenseToBeRemoved = db.Licenses.Include(x => x.AssignedDevice).First(x => x.Id == licenseId);
                licenseToBeRemoved.AssignedDevice = null;
                db.Licenses.Update(licenseToBeRemoved);
                db.SaveChanges();
            }

            messenger.Send(new DbLicenseModelChangedMessage(licenseId, LicenseChangeType.Modified));
        }

        private int CheckIfTheLicenseAlreadyExistAndIsFree(string currentToBeAdded)
        {
            using (Db.Db db = dbProvider.GetDb())
            {
                // Only records with exactly this key and no assigned device count as free. The
                // caller passes a normalized key.
                var query = from r in db.Licenses.Include(x => x.AssignedDevice)
                            where r.Key == currentToBeAdded && r.AssignedDevice == null
                            select r;

                if (!query.Any())
                {
                    // -1 means no free record exists, which makes the caller create a new one.
                    return -1;
                }

                return query.First().Id;
            }
        }
    }
}
