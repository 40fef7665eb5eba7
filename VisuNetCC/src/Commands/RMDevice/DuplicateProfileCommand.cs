/*
 * Duplicates a device's selected profiles into its stored offline data. After two license checks,
 * it reads the device's existing profile list and deep-copies the referenced profiles. Each copy
 * gets a new Guid and a name not already taken among the existing profiles. It then reopens the
 * database, rereads the list, appends the copies and saves them with the offline data flagged
 * dirty. A DbDeviceChangedMessage is sent last so listeners can refresh the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DevExpress.Mvvm;

using Microsoft.EntityFrameworkCore;

using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs.ErrorDialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Views.RMDevices.DataTypes;

using VisuNetServiceContracts;

namespace VisuNetCC.Commands.RMDevice
{
    public class DuplicateProfileCommand
    {
        private readonly LicenseChecker licenseChecker;
        private readonly IDbProvider dbProvider;
        private readonly IMessenger messenger;

        public DuplicateProfileCommand(LicenseChecker licenseChecker, IDbProvider dbProvider, IMessenger messenger)
        {
            this.licenseChecker = licenseChecker;
            this.dbProvider = dbProvider;
            this.messenger = messenger;
        }

        public void Execute(int deviceId, List<ProfileItem> profiles)
        {
            // A device without a CC license stops here with a dialog, and the duplicated-key check
            // runs only after this check passes.
            if (!licenseChecker.RmHasCCLicense(deviceId))
            {
                IoC.Instance.Get<InvalidLicenseDialog>().Show();
                return;
            }

            if (licenseChecker.RMHasDuplicatedLicense(deviceId))
            {
                IoC.Instance.Get<DuplicatedLicenseKeyDialog>().Show();
                return;
            }

            var existingProfiles = Array.Empty<ProfileInformation>();
            using (var db = dbProvider.GetDb())
            {
                // First throws when no device has this id, so an unknown id ends the command
                // before anything is copied.
                var device = db
                    .Devices
                    .Include(x => x.OfflineData)
                    .First(x => x.Id == deviceId);
                existingProfiles = device.OfflineData?.OfflineData?.ProfilesInfo;
            }

            // If the offline data does not exist, generate empty list
            existingProfiles = existingProfiles ?? Array.Empty<ProfileInformation>();

            // Generate new copy for all profiles
            var duplicatedProfiles = DataContractCopier.GetDeepCopy(
                profiles
                    .Select(x => { return x.ReferencedProfile; })
                    .ToList());

            // Update copied names to get unique names for each profile
            foreach (var profile in duplicatedProfiles)
            {
                // Each copy gets a fresh Guid, so it does not share an identity with its source
                // even when the name stays the same.
                profile.Guid = Guid.NewGuid().ToString();
                var newProfileName = profile.Name;
                // The original name is tried first, then "{Name}_Copy 0", "_Copy 1" and so on, for
                // up to 20 checks, compared case-insensitively against the existing profiles only.
                // Example: with "Night" and "night_copy 0" stored, "Night" is taken and
                // "Night_Copy 0" matches when case is ignored, so the copy becomes "Night_Copy 1".
                for (int i = 0; i < 20; i++)
                {
                    if (!Array.Exists(existingProfiles, x => { return string.Equals(newProfileName, x.Name, StringComparison.OrdinalIgnoreCase); }))
                    {
                        break;
                    }

                    newProfileName = $"{profile.Name}_Copy {i}";
                }

                profile.Name = newProfileName;
            }

            // Save them on the Db.
            using (var db = dbProvider.GetDb())
            {
                var device = db
                    .Devices
                    .Include(x => x.OfflineData)
                    .First(x => x.Id == deviceId);
                if (device == null)
                {
                    Log.Error(this, $"Could not find device {deviceId} inside the db");
                    return;
                }

                // Re-read the data, prevent a write-conflict since we are using different connections (eg. polling can be set to fire in the meantime)
                existingProfiles = device.OfflineData?.OfflineData?.ProfilesInfo ?? Array.Empty<ProfileInformation>();
                // The copies are appended after the reread profiles, so the existing order is kept
                // and the new ones land at the end.
                var profilesToBeSaved = existingProfiles?.Concat(duplicatedProfiles);

                // A device without offline data yet gets it here, holding the copies.
                device.OfflineData.OfflineData ??= new RMShellInformation();
                device.OfflineData.OfflineData.ProfilesInfo = profilesToBeSaved?.ToArray();
                // The dirty flag is set in the same SaveChanges call as the new profile list,
                // after both entities are marked for update.
                device.OfflineData.IsDirty = true;
                db.Devices.Update(device);
                db.OfflineData.Update(device.OfflineData);
                db.SaveChanges();
            }

            messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));
        }
    }
}
