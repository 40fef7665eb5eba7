/*
 * Pastes profiles copied to the clipboard into the offline profile list of one device stored in
 * the database. Execute first requires a valid, non-duplicated license. It then deserializes the
 * clipboard bytes, reads the device's available profile types, profiles and last service version,
 * and converts each pasted profile to a version the device supports. Each converted profile gets a
 * new Guid and a name that clashes with no other, and is then checked against the device's profile
 * types and licenses. The profiles are appended and written back in a second database context only
 * if every one passes, and a DbDeviceChangedMessage then reports the change.
 */
using System;
using System.Windows;
using DevExpress.Mvvm;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs.ErrorDialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Models.Helpers;
using VisuNetCC.Models.ProfileVersioning;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Properties;
using VisuNetCC.Db.Messages;
using VisuNetCC.Infrastructure.DataTypes;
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


        public PasteProfileCommand(LicenseChecker licenseChecker, IDbProvider dbProvider, ProfileConverterService profileConverterService, IMessageBoxService messageBoxService, IMessenger messenger)
        {
            this.licenseChecker = licenseChecker;
            this.dbProvider = dbProvider;
            this.profileConverterService = profileConverterService;
            this.messageBoxService = messageBoxService;
            this.messenger = messenger;
        }

        /// <summary>
        /// Every check that fails on a pasted profile returns before the database write, so one
        /// call adds either all clipboard profiles or none. Exceptions in the try block are logged
        /// below and not passed to the caller.
        /// </summary>
        public void Execute(int deviceId)
        {
            // The license checks run before the clipboard is touched; each failure shows its
            // dialog taken from the IoC container and ends the call.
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
                // Only data stored under this custom format is read. Data that is not a byte array
                // is skipped silently, with no log entry and no message.
                if (Clipboard.ContainsData("VISUNET_CC_PROFILE_CLIPBOARD_FORMAT"))
                {
                    byte[] data = Clipboard.GetData("VISUNET_CC_PROFILE_CLIPBOARD_FORMAT") as byte[];
                    if (data != null)
                    {
                        List<ProfileInformation> profileInfoFromClipboard = ProfileInformationListExtension.DeserializeFromArray(data);
                        List<ProfileInformation> convertedProfilesInfoInClipboard = new List<ProfileInformation>();
                        List<ProfileTypeInformation> profileTypesInfoDeviceFromDb = new List<ProfileTypeInformation>();
                        List<ProfileInformation> profilesDeviceFromDb = new List<ProfileInformation>();
                        string deviceLastServiceVersion = string.Empty;

                        // Retrieve RM information about device. Required for versioning.
                        using (Db.Db db = dbProvider.GetDb())
                        {
                            // This first context only reads; the values copied into the locals are
                            // used after it is disposed.
                            DeviceModel device = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);
                            profileTypesInfoDeviceFromDb = device?.OfflineData?.OfflineData?.AvailableProfileTypes2;

                            profilesDeviceFromDb = device?.OfflineData?.OfflineData?.ProfilesInfo?.ToList();
                            deviceLastServiceVersion = device.OfflineData.LastServiceVersion;
                        }

                        foreach (var profileInformation in profileInfoFromClipboard)
                        {
                            // Check if the profile matches an available profile type
                            Version supportedProfileTypeAssemblerVersion = profileConverterService.GetSupportedAssemblyVersionFromAvailableProfileTypes2(profileTypesInfoDeviceFromDb, profileInformation);
                            // If the device's profile types yield no version, the device's last
                            // service version is parsed instead. A value Version.Parse rejects
                            // throws into the catch below before anything is saved.
                            if (supportedProfileTypeAssemblerVersion == null) supportedProfileTypeAssemblerVersion = Version.Parse(deviceLastServiceVersion);

                            // Converts current profile to the profile version of the device
                            ProfileInformation currentConvertedProfileInformation = profileConverterService.ConvertProfile(profileInformation, supportedProfileTypeAssemblerVersion);

                            // Duplicate of copy & paste, so create a new id
                            currentConvertedProfileInformation.Guid = Guid.NewGuid().ToString();

                            // Rename profile if it already exists
                            var currentProfileName = currentConvertedProfileInformation.Name;
                            // Each pass compares the candidate name case-insensitively with the
                            // device's profiles and with the profiles already converted in this
                            // paste. Example: pasting Main onto a device holding main and
                            // Main_Copy 0 clashes on main and tries Main_Copy 0, which clashes
                            // too, so the third pass settles on Main_Copy 1. If all 20 passes
                            // clash, the name set in the last pass, Main_Copy 19, is kept as is.
                            for (int i = 0; i < 20; i++) // Set i to limit max count of same profile names
                            {
                                bool profileNameAlreadyExists = false;
                                foreach (var profile in profilesDeviceFromDb)
                                {
                                    if (string.Equals(currentProfileName, profile.Name, StringComparison.OrdinalIgnoreCase))
                                    {
                                        profileNameAlreadyExists = true;
                                    }
                                }
                                // Now check all conveted profiles
                                foreach (var convertedProfileInfo in convertedProfilesInfoInClipboard)
                                {
                                    if (string.Equals(currentProfileName, convertedProfileInfo.Name, StringComparison.OrdinalIgnoreCase))
                                    {
                                        profileNameAlreadyExists = true;
                                    }
                                }
                                if (!profileNameAlreadyExists) break;
                                // The suffix is always added to the converted profile's own name,
                                // so names never grow into Main_Copy 0_Copy 1.
                                currentProfileName = $"{currentConvertedProfileInformation.Name}_Copy {i}";
                            }
                            currentConvertedProfileInformation.Name = currentProfileName;

                            Log.Debug(this, $"Importing profile {currentConvertedProfileInformation.Name} from the clipboard");
                            // Check if the profile type is available to create a new profile
                            if (profileTypesInfoDeviceFromDb != null && profileTypesInfoDeviceFromDb.Count > 0)
                            {
                                // The profile type is matched ordinally and with case, unlike the
                                // name check above.
                                if (!profileTypesInfoDeviceFromDb.Exists(x => string.Equals(x.Type, currentConvertedProfileInformation.Type)))
                                {
                                    Log.Info(this, "User tried to paste a profile on a device that doesn't know the Profile Type.");
                                    string title = Strings.PasteProfileCommand_Error_UnknownProfileTypeTitle;
                                    string text = string.Format(Strings.PasteProfileCommand_Error_UnknownProfileTypeText, currentConvertedProfileInformation.Name);
                                    messageBoxService.ShowMessage(text, title, MessageButton.OK, MessageIcon.Error);
                                    // Returning here drops the profiles already converted in this
                                    // call, as nothing has been written yet.
                                    return;
                                }
                            }
                            else
                            {
                                // A device whose profile type list is null or empty refuses every
                                // paste with this message.
                                Log.Info(this, "User tried to paste a profile on a device that doesn't have any profile type.");
                                string title = Strings.PasteProfileCommand_Error_UnknownProfileTypeTitle;
                                string text = Strings.PasteProfileCommand_Error_ProfileTypeNullText;
                                messageBoxService.ShowMessage(text, title, MessageButton.OK, MessageIcon.Error);
                                return;
                            }

                            // Check if the user has the license for this type of profile
                            if (!licenseChecker.RmHasLicenseForProfileType(currentConvertedProfileInformation.Type, deviceId))
                            {
                                Log.Info(this, "User tried to paste a profile on a device that doesn't have the needed license.");
                                string title = Strings.PasteProfileCommand_Error_MissingLicenseTitle;
                                string text = string.Format(Strings.PasteProfileCommand_Error_MissingLicenseText, currentConvertedProfileInformation.Name);
                                messageBoxService.ShowMessage(text, title, MessageButton.OK, MessageIcon.Error);
                                return;
                            }

                            // Adding the profile here lets later clipboard profiles see its name
                            // in their own clash check.
                            convertedProfilesInfoInClipboard.Add(currentConvertedProfileInformation);
                        }

                        // The saved array holds the device's existing profiles first, then the
                        // pasted ones in clipboard order.
                        convertedProfilesInfoInClipboard.ForEach(x =>
                        {
                            profilesDeviceFromDb.Add(x);
                        });

                        // Save changes in the database
                        using (Db.Db db = dbProvider.GetDb())
                        {
                            // The device is loaded again in a new context and its whole profile
                            // array is replaced by the merged list.
                            DeviceModel device = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);
                            device.OfflineData.OfflineData.ProfilesInfo = profilesDeviceFromDb.ToArray();
                            // Both the device and its offline data are passed to Update, so a
                            // single SaveChanges writes the new profiles and the IsDirty flag
                            // together.
                            device.OfflineData.IsDirty = true;
                            db.Devices.Update(device);
                            db.OfflineData.Update(device.OfflineData);
                            db.SaveChanges();
                        }
                        // Sent only after SaveChanges returns, so handlers that reload the device
                        // find the pasted profiles.
                        messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));
                    }
                }
                else
                    Log.Error(this, $"The Clipboard does not contain the expected data: Profile: {Clipboard.ContainsData("VISUNET_CC_PROFILE_CLIPBOARD_FORMAT").ToString()}");
            }
            catch (Exception ex)
            {
                // Failures from clipboard access, deserialization, conversion, version parsing or
                // the database end here. The command then returns normally.
                Log.Error(this, "Could not paste profile", ex);
            }
        }
    }
}
