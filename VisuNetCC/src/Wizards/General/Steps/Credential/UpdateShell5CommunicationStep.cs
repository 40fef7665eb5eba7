/*
 * Wizard action step that sets a device's communication password in the database. OnExecute takes
 * the single UserNameCredentialItem entered for the device from the shared CredentialWizardModel
 * and hashes its password with PasswordHashingService. It stores the hash in the device's
 * credentials row and saves. After the save it sends a credential-changed message and a forced
 * invalid-password check request for the device. No entry means success without changes, while
 * lookup errors or any exception report a message and return false.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.CommunicationServices.Monitoring;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Wizards.Credential.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetRMShell4ServiceClient.Interfaces;
using System.ServiceModel;
using VisuNetCC4.Shared.Services;

namespace VisuNetCC.Wizards.General.Steps.Credential
{
    public class UpdateShell5CommunicationStep : ActionStep
    {
        public override Action<string> MessageCallback { get; set; }
        public override string Title { get; } = Properties.Strings.UpdateShell5CommunicationStep_UpdateShell5CommunicationAuthentication;

        private readonly CredentialWizardModel credentialWizardModel;

        public UpdateShell5CommunicationStep(CredentialWizardModel credentialWizardModel)
        {
            this.credentialWizardModel = credentialWizardModel;
        }

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            try
            {
                var dbProvider = IoC.Instance.Get<IDbProvider>();
                var messenger = IoC.Instance.Get<IMessenger>();

                MessageCallback.Invoke(Properties.Strings.UpdateShell5CommunicationStep_OnExecute_UpdateShell5CommunicationAuthentication);

                // Lookup exceptions for too many entries or a wrong type are thrown inside the
                // try, so they end the step with false.
                var item = GetMatchingCredentialItem(deviceId);
                if (item == null)
                {
                    Log.Debug(this, "No item selected, skip step.");
                    return true;
                }

                // Only the hash, not the entered password, is written to the database.
                var hash = PasswordHashingService.HashPassword(item.Password);
                int credentialId = 0;
                using (Db.Db db = dbProvider.GetDb())
                {
                     // Include loads the credentials navigation so it can be changed here. First
                     // throws for an unknown device id, which ends in the catch.
                     DeviceModel deviceModel = db.Devices.Include(x => x.Credentials).First(x => x.Id == deviceId);
                     deviceModel.Credentials.PasswordHash = hash;

                     // The id is copied out while the context is open because the messages sent
                     // after the block need it.
                     credentialId = deviceModel.Credentials.Id;

                     // Update marks the credentials entity as modified, so SaveChangesAsync writes
                     // its row.
                     db.Credentials.Update(deviceModel.Credentials);
                     await db.SaveChangesAsync();
                }

                // Both messages are sent only after the save completes, so if saving throws,
                // neither is sent.
                messenger.Send(new DbCredentialChangedMessage(credentialId, Infrastructure.DataTypes.CredentialChangeType.Changed));
                messenger.Send(new RequestForceInvalidPasswordCheckMessage(deviceId));
                return true;
            }
            catch (Exception e)
            {
                Log.Error(this, Properties.Strings.UpdateShell5CommunicationStep_OnExecute_Exception, e);
                MessageCallback.Invoke(string.Format(Properties.Strings.UpdateShell5CommunicationStep_OnExecute_Exception, e.Message));
                return false;
            }
        }

        /// <summary>
        /// Returns null when the storage key is absent or the device has no entry. It throws when
        /// there is more than one entry or the entry is not a UserNameCredentialItem.
        /// </summary>
        private UserNameCredentialItem GetMatchingCredentialItem(int deviceId)
        {
            if (!credentialWizardModel.ItemChangesList.ContainsKey(
                CredentialStorageKeyEnum.UpdateShell5Communication))
            {
                Log.Error(this, "Could not find matching Credential Item. Key is not available.");
                return null;
            }

            var matchingCredentialItems = credentialWizardModel.ItemChangesList[
                CredentialStorageKeyEnum.UpdateShell5Communication].Where(x => x.DeviceId == deviceId).ToList();

            // A device may have at most one entry here. For example, two entries for device 5
            // throw instead of one being picked.
            if (matchingCredentialItems.Count > 1)
            {
                Log.Error(this, $"Could not find matching Credential Item. Too many items were found. Item count {matchingCredentialItems.Count()}");
                throw new CredentialWizardItemNotFoundException($"Could not find matching Credential Item. Too many items were found. Item count {matchingCredentialItems.Count()}");
            }
            if (matchingCredentialItems.Count <= 0)
            {
                Log.Error(this, "No item was found. Maybe no password was set?");
                return null;
            }

            if (matchingCredentialItems.First() is UserNameCredentialItem item)
            {
                return item;
            }
            Log.Error(this, $"Could not find matching Credential Item. Wrong item type. {matchingCredentialItems.First().GetType()}");
            throw new CredentialWizardItemNotFoundException("Could not find matching Credential Item. Wrong item type.");

        }
    }
}
