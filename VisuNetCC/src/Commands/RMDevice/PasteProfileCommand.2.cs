/*
 * Pastes profiles from the clipboard onto a device's stored offline data. After the license checks
 * it reads a byte array in the application's clipboard format and deserializes it into profiles.
 * One database context loads the device's supported profile types, current profiles and last
 * service version. Each pasted profile is converted to a version the device supports, given a new
 * GUID and a name that clashes with none of the stored ones, and checked against the device's
 * profile-type licenses. Only when every profile passes are they appended and saved in a second
 * context, after which a device-changed message is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs.ErrorDialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Properties;
using VisuNetCC.Models;
using VisuNetCC.Models.Helpers;
using VisuNetCC.Models.ProfileVersioning;
using VisuNetServiceContracts;

namespace VisuNetCC.Commands.RMDevice
{
    public class PasteProfileCommand
    {
        private readonly LicenseChecker licenseChecker;
        private readonly IDbProvider dbProvider;
        private readonly ProfileConverterService profileConverterService;
        private readonly IMessageBoxService messageBoxService;
        private readonly IMessenger messenger;

        public PasteProfileCommand(LicenseChecker licenseChecker, IDbProvider dbProvider, ProfileConverterService profileConverterService,
            IMessageBoxService messageBoxService, IMessenger messenger)
        {
            this.licenseChecker = licenseChecker;
            this.dbProvider = dbProvider;
            this.profileConverterService = profileConverterService;
            this.messageBoxService = messageBoxService;
            this.messenger = messenger;
        }

        public void Execute(int deviceId)
        {
            // CHECK: new Profile Licensing - requires CC License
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

            try
            {
                // Data under this format that is not a byte array is ignored without a log entry.
                // A missing format is logged as an error.
                if (Clipboard.ContainsData("VISUNET_CC_PROFILE_CLIPBOARD_FORMAT"))
                {
                    var data = Clipboard.GetData("VISUNET_CC_PROFILE_CLIPBOARD_FORMAT") as byte[];
                    if (data != null)
                    {
                        var profiles = data.DeserializeFromArray();
                        var profilesCopy = new List<ProfileInformation>();
                        var supportedProfileTypes = new List<ProfileTypeInformation>();
                        List<ProfileInformation> profilesDeviceFromDb = new List<ProfileInformation>();
                        string LastServiceVersion = string.Empty;
                        // first profile load from db for all pasted profile!
                        using (var db = dbProvider.GetDb())
                        {
                            // This first context only reads. The supported types, the current
                            // profile list and the last service version are copied into locals, so
                            // the loop below runs with no open context.
                            var device = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);
                            supportedProfileTypes = device?.OfflineData?.OfflineData?.AvailableProfileTypes2;
                            profilesDeviceFromDb = device?.OfflineData?.OfflineData?.ProfilesInfo?.ToList();
                            LastServiceVersion = device?.OfflineData?.LastServiceVersion;
                        }

                        foreach (var profile in profiles)
                        {
                            // The target version comes from the device's available profile types
                            // that match this profile. When none is found, the device's last
                            // service version string is parsed instead, and a parse failure lands
                            // in the outer catch and is logged.
                            Version profileAssemblyVersion =
                                profileConverterService.GetSupportedAssemblyVersionFromAvailableProfileTypes2(
                                    supportedProfileTypes, profile);
                            if (profileAssemblyVersion is null)
                            {
                                profileAssemblyVersion = System.Version.Parse(LastServiceVersion);
                            }
                            var profileCopy = profileConverterService.ConvertProfile(profile, profileAssemblyVersion);

                            // A fresh GUID keeps each pasted copy from sharing the source
                            // profile's identifier.
                            profileCopy.Guid = Guid.NewGuid().ToString();

                            // Ensure that we can insert it without getting a duplicated named profile
                            var switchedName = profileCopy.Name;
                            // Names are compared case-insensitively with the device's stored
                            // profiles. The first pass tests the original name, and each clash
                            // moves on to "<name>_Copy i". Example: if "Main" and "main_Copy 0"
                            // exist, "Main" clashes, "Main_Copy 0" clashes, and "Main_Copy 1" is
                            // used.
                            for (int i = 0; i < 20; i++)
                            {
                                bool duplicatedName = false;
                                foreach (var profileDevice in profilesDeviceFromDb)
                                {
                                    if (string.Equals(switchedName, profileDevice.Name,
                                        StringComparison.OrdinalIgnoreCase))
                                    {
                                        duplicatedName = true;
                                    }
                                }

                                if (!duplicatedName)
                                {
                                    break;
                                }
                                switchedName = $"{profileCopy.Name}_Copy {i}";
                            }
                            
                            profileCopy.Name = switchedName;

                            Log.Debug(this, $"Importing profile {profileCopy.Name} from the clipboard");

                            // CHECK: new Profile Licensing - paste not allowed if no license
                            if (!licenseChecker.RmHasLicenseForProfileType(profileCopy.Type, deviceId))
                            {
                                // Returning here inside the loop stops the whole paste before
                                // anything is written, so one unlicensed profile type blocks every
                                // profile in the clipboard data.
                                Log.Info(this, "User tried to paste a profile on a device that doesn't have the needed license.");
                                var caption = "Missing License";
                                var message = $"You cannot paste the profile {profileCopy.Name} on this device,"
                                              + " because it does not have the required license. Please add a valid license to continue.";
                                messageBoxService.ShowMessage(message, caption, MessageButton.OK, MessageIcon.Error);
                                return;
                            }
                            profilesCopy.Add(profileCopy);
                        }
                        
                        //Extend our local db object
                        profilesCopy.ForEach(x => profilesDeviceFromDb.Add(x));
                        
                        // A second context reloads the device and replaces its profile array with
                        // the old profiles plus the pasted copies. IsDirty marks the offline data
                        // as changed, and both the device and offline data entries are updated
                        // before the single SaveChanges.
                        using (var db = dbProvider.GetDb())
                        {
                            var dbDevice = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);
                            dbDevice.OfflineData.OfflineData.ProfilesInfo = profilesDeviceFromDb.ToArray();
                            dbDevice.OfflineData.IsDirty = true;
                            db.Devices.Update(dbDevice);
                            db.OfflineData.Update(dbDevice.OfflineData);
                            db.SaveChanges();
                        }

                        // Listeners hear of the change only after the save has succeeded. An
                        // exception at any earlier step skips this message.
                        messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed));
                    }
                }
                else
                {
                    Log.Error(this, $"The Clipboard does not contain the expected data: Profile: {Clipboard.ContainsData("VISUNET_CC_PROFILE_CLIPBOARD_FORMAT")}");
                }
            }
            catch (Exception e)
            {
                // Any failure while reading, converting or saving is only logged, and the user
                // sees no message. SaveChanges is the only write, so a failure before it leaves
                // the stored profiles unchanged.
                Log.Error(this, "Could not paste profile", e);
            }
        }
    }
}
