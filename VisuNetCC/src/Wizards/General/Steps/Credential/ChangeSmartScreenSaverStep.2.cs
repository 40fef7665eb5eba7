/*
 * Stores a hashed PIN for a device's smart screen saver as one step of the credential wizard.
 * OnExecute reads the device's shell and service versions from the database and skips the step
 * when VersionCapabilityTester reports no PIN support. It then takes the single credential item
 * queued for this device under the ChangeSmartScreenSaver key of the shared CredentialWizardModel.
 * The password is hashed, written into the device's offline global settings and saved, and a
 * device-changed message is then sent. Success and deliberate skips return true; missing data or
 * any exception returns false and reports a message through MessageCallback.
 */
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Db;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Models;
using VisuNetCC.Wizards.Credential.Models;
using VisuNetCC4.Shared.Services;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetServiceContracts;

namespace VisuNetCC.Wizards.General.Steps.Credential
{
    public class ChangeSmartScreenSaverStep : ActionStep
    {
        /// <summary>
        /// Shared wizard state holding the queued credential changes per key; it is read only
        /// through GetMatchingCredentialItem.
        /// </summary>
        private readonly CredentialWizardModel credentialWizardModel;

        public override Action<string> MessageCallback { get; set; }

        public override string Title { get; } = Properties.Strings.ChangeSmartScreenSaverStep_ChangeSmartScreenSaverPin;

        public ChangeSmartScreenSaverStep(CredentialWizardModel credentialWizardModel)
        {
            this.credentialWizardModel = credentialWizardModel;
        }

        /// <summary>
        /// Returns true when the PIN was saved or the step was skipped, and false on failure.
        /// Exceptions from any stage, including those thrown by GetMatchingCredentialItem, land in
        /// the catch block and become false.
        /// </summary>
        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            try
            {
                MessageCallback(Properties.Strings.ChangeSmartScreenSaverStep_OnExecute_ChangeSmartScreenSaverPin);
                IDbProvider dbProvider = IoC.Instance.Get<IDbProvider>();
                IMessenger messenger = IoC.Instance.Get<IMessenger>();

                string userRetailSoftwareVersion = String.Empty;
                string userCustomerSoftwareVersion = String.Empty;

                // The versions are read in a short-lived context that is disposed before the
                // capability check; a separate context is opened later for the write.
                using (Db.Db db = dbProvider.GetDb())
                {
                    DeviceModel dev = db.Devices.Include(x => x.OnlineData).First(x => x.Id == deviceId);
                    userRetailSoftwareVersion = dev?.OnlineData?.OnlineData?.ShellVersion;
                    userCustomerSoftwareVersion = dev?.OnlineData?.CurrentServiceVersion;
                }


                VersionCapabilityTester versionCapabilityTester = new VersionCapabilityTester(userCustomerSoftwareVersion, userRetailSoftwareVersion);
                // An unsupported device is reported but counts as success, so the wizard does not
                // treat older versions as a failed step.
                if (!versionCapabilityTester.SupportsPrevisPinSetting())
                {
                    Log.Warn(this, Properties.Strings.ChangeSmartScreenSaverStep_OnExecute_NotSupported);
                    MessageCallback(Properties.Strings.ChangeSmartScreenSaverStep_OnExecute_NotSupported);
                    return true;
                }

                CredentialItem credentialItem = GetMatchingCredentialItem(deviceId);

                // Null covers both a missing key and no item for this device, meaning no PIN
                // change was requested, so the step passes.
                if (credentialItem == null)
                {
                    Log.Debug(this, "No item selected, skip step.");
                    return true;
                }
                // Only this hash is written to the device settings below, not the plain password.
                var passwordHash = PasswordHashingService.HashPassword(credentialItem.Password);

                using (Db.Db db = dbProvider.GetDb())
                {
                    var device = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);

                    // Without stored offline settings there is nowhere to put the hash, so this
                    // case is a failure rather than a skip.
                    if (device?.OfflineData?.OfflineData?.GlobalSettings == null)
                    {
                        Log.Error(this, Properties.Strings.ChangeSmartScreenSaverStep_OnExecute_MissData);
                        MessageCallback(Properties.Strings.ChangeSmartScreenSaverStep_OnExecute_MissData);
                        return false;
                    }

                    device.OfflineData.OfflineData.GlobalSettings.PrevisPinHash = passwordHash;

                    // Update marks the offline data entity as modified so that SaveChangesAsync
                    // writes it with the new hash.
                    db.OfflineData.Update(device.OfflineData);
                    await db.SaveChangesAsync();
                }

                // Sent only after the save has completed, so listeners that reload the device see
                // the new hash.
                messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed));
                return true;
            }
            catch (Exception x)
            {
                Log.Error(this, "Change Smart Screen Saver Pin failed.", x);
                MessageCallback(string.Format(Properties.Strings.ChangeSmartScreenSaverStep_OnExecute_Excpetion, x.Message));
                return false;
            }
        }

        /// <summary>
        /// Picks the one credential item queued for deviceId. A missing key or no matching item
        /// returns null, which means skip. More than one item, or an item that is not a
        /// CredentialItem, throws CredentialWizardItemNotFoundException. For example, two queued
        /// items for device 7 give a count of 2, which throws, and OnExecute then returns false.
        /// </summary>
        private CredentialItem GetMatchingCredentialItem(int deviceId)
        {
            if (!credentialWizardModel.ItemChangesList.ContainsKey(CredentialStorageKeyEnum.ChangeSmartScreenSaver))
            {
                Log.Error(this, "Could not find matching Credential Item. Key is not available.");
                return null;
            }

            var allItems = credentialWizardModel.ItemChangesList[CredentialStorageKeyEnum.ChangeSmartScreenSaver].Where(x => x.DeviceId == deviceId).ToList();
            if (allItems.Count > 1)
            {
                Log.Error(this, $"Could not find matching Credential Item. Too many items were found. Item count {allItems.Count()}");
                throw new CredentialWizardItemNotFoundException($"Could not find matching Credential Item. Too many items were found. Item count {allItems.Count()}");
            }
            else if (allItems.Count <= 0)
            {
                Log.Error(this, "No item was found. Maybe no password was set?");
                return null;
            }

            CredentialItem credentialItem = allItems.First() as CredentialItem;
            if (credentialItem != null)
            {
                return credentialItem;
            }
            else
            {
                Log.Error(this, $"Could not find matching Credential Item. Wrong item type. {allItems.First().GetType()}");
                throw new CredentialWizardItemNotFoundException("Could not find matching Credential Item. Wrong item type.");
            }
        }
    }
}
