/*
 * Stores a hashed screen saver PIN for a device as a step of the credential wizard. OnExecute
 * takes the device's credential item from the shared CredentialWizardModel, reads the device's
 * service and shell versions to check that the PIN setting is supported, then hashes the password
 * into the device's offline global settings and sends a DbDeviceChangedMessage. A missing item or
 * an unsupported version returns true; missing settings or any exception return false.
 */
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.Db.Messages;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Models;
using VisuNetCC.Wizards.Credential.Models;
using VisuNetCC4.Shared.Services;
using VisuNetRMShell4ServiceClient.Interfaces;

namespace VisuNetCC.Wizards.General.Steps.Credential
{
    public class ChangeSmartScreenSaverStep : ActionStep
    {
        /// <summary>
        /// Shared wizard state whose ItemChangesList maps each storage key to the credential items
        /// entered per device.
        /// </summary>
        private readonly CredentialWizardModel credentialWizardModel;

        public override Action<string> MessageCallback { get; set; }
        public override string Title { get; } = Properties.Strings.ChangeSmartScreenSaverStep_ChangeSmartScreenSaverPin;

        public ChangeSmartScreenSaverStep(CredentialWizardModel credentialWizardModel)
        {
            this.credentialWizardModel = credentialWizardModel;
        }

        /// <summary>
        /// The channel and context arguments are not used here, since all work goes through the
        /// local database.
        /// </summary>
        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            try
            {
                MessageCallback.Invoke(Properties.Strings.ChangeSmartScreenSaverStep_OnExecute_ChangeSmartScreenSaverPin);
                var dbProvider = IoC.Instance.Get<Db.Interfaces.IDbProvider>();
                var messenger = IoC.Instance.Get<IMessenger>();

                // Done before any database access, so a device with no entered PIN skips the step
                // without reading versions. Duplicate or wrongly typed items throw here, and the
                // catch below turns that into false.
                var matchingChangedItem = GetMatchingCredentialItem(deviceId);
                if (matchingChangedItem == null)
                {
                    Log.Debug(this, "No item selected, skip step.");
                    return true;
                }

                var shellVersion = string.Empty;
                var currentServiceVersion = string.Empty;
                using (var db = dbProvider.GetDb())
                {
                    // First throws if no device has this id, which reaches the catch and fails the
                    // step. Only OnlineData is included because this context only reads the
                    // version strings.
                    var device = db.Devices
                        .Include(x => x.OnlineData)
                        .First(x => x.Id == deviceId);
                    shellVersion = device?.OnlineData?.OnlineData?.ShellVersion;
                    currentServiceVersion = device?.OnlineData?.CurrentServiceVersion;
                }

                //check if PReVIS Pin is supported.
                bool screenSaverPinNotSupport = !new VersionCapabilityTester(currentServiceVersion, shellVersion).SupportsPrevisPinSetting();
                // An unsupported device is reported to the user but still returns true, so it does
                // not count as a failed step.
                if (screenSaverPinNotSupport)
                {
                    Log.Warn(this, Properties.Strings.ChangeSmartScreenSaverStep_OnExecute_NotSupported);
                    MessageCallback.Invoke(Properties.Strings.ChangeSmartScreenSaverStep_OnExecute_NotSupported);
                    return true;
                }

                // Only the hash is written, so the plain password from the wizard item is not
                // stored in the database.
                var hashedPassword = PasswordHashingService.HashPassword(matchingChangedItem.Password);

                // A second, fresh context loads OfflineData for writing, separate from the
                // read-only one above.
                using (var db = dbProvider.GetDb())
                {
                    var device = db.Devices
                      .Include(x => x.OfflineData)
                      .First(x => x.Id == deviceId);
                    if (device?.OfflineData?.OfflineData?.GlobalSettings == null)
                    {
                        Log.Error(this, Properties.Strings.ChangeSmartScreenSaverStep_OnExecute_MissData);
                        MessageCallback.Invoke(Properties.Strings.ChangeSmartScreenSaverStep_OnExecute_MissData);
                        return false;
                    }
                    device.OfflineData.OfflineData.GlobalSettings.PrevisPinHash = hashedPassword;
                    // Marks the offline data entity as modified so that the changed nested
                    // settings are written by SaveChangesAsync.
                    db.OfflineData.Update(device.OfflineData);
                    await db.SaveChangesAsync();
                }
                // Sent only after the save has completed and the context is disposed.
                messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(this, "Change Smart Screen Saver Pin failed.", ex);
                MessageCallback.Invoke(string.Format(Properties.Strings.ChangeSmartScreenSaverStep_OnExecute_Excpetion, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Returns the single CredentialItem for the device under the ChangeSmartScreenSaver key. A
        /// missing key or no entry for the device gives null, which OnExecute treats as a skip. Two
        /// or more entries, such as two items with DeviceId 7, or an entry of another type throw
        /// CredentialWizardItemNotFoundException.
        /// </summary>
        private DataTypes.CredentialItems.CredentialItem GetMatchingCredentialItem(int deviceId)
        {
            if (!credentialWizardModel.ItemChangesList.ContainsKey(CredentialStorageKeyEnum.ChangeSmartScreenSaver))
            {
                Log.Error(this, "Could not find matching Credential Item. Key is not available.");
                return null;
            }

            var matchingDevicelist = credentialWizardModel.ItemChangesList[CredentialStorageKeyEnum.ChangeSmartScreenSaver]
                .Where(x => x.DeviceId == deviceId).ToList();

            if (matchingDevicelist.Count > 1)
            {
                Log.Error(this, $"Could not find matching Credential Item. Too many items were found. Item count {matchingDevicelist.Count()}");
                throw new CredentialWizardItemNotFoundException($"Could not find matching Credential Item. Too many items were found. Item count {matchingDevicelist.Count()}");
            }
            else if (matchingDevicelist.Count() <= 0)
            {
                Log.Error(this, "No item was found. Maybe no password was set?");
                return null;
            }

            var password = matchingDevicelist.First() as DataTypes.CredentialItems.CredentialItem;
            if (password != null)
                return password;

            Log.Error(this, $"Could not find matching Credential Item. Wrong item type. {matchingDevicelist.First().GetType()}");
            throw new CredentialWizardItemNotFoundException($"Could not find matching Credential Item. Wrong item type.");
        }
    }
}
