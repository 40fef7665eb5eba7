/*
 * Writes a new hashed password into a device's stored credentials when the credential wizard holds
 * an UpdateShell5Communication change for that device. OnExecute gets the single matching item
 * from GetMatchingCredentialItem and hashes its password. It then loads the device with its
 * credentials, saves the hash and sends a DbCredentialChangedMessage with the credential id
 * through the messenger. A missing item skips the step with success, while a lookup error or any
 * database failure is caught and reported as false through MessageCallback.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Wizards.Credential.Models;
using VisuNetRMShell4ServiceClient.Interfaces;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.DataTypes;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Infrastructure.DataTypes;
using DevExpress.Mvvm;
using VisuNetCC4.Shared.Services;
using INotificationService = DevExpress.Mvvm.INotificationService;

namespace VisuNetCC.Wizards.General.Steps.Credential
{
    public class UpdateShell5CommunicationStep : ActionStep
    {
        /// <summary>
        /// Holds the pending changes; the UpdateShell5Communication entry supplies the password to
        /// hash.
        /// </summary>
        private readonly CredentialWizardModel credentialWizardModel;

        #region Overrides of ActionStep

        public override Action<string> MessageCallback { get; set; }

        public override string Title { get; } = Properties.Strings.UpdateShell5CommunicationStep_UpdateShell5CommunicationAuthentication;

        #endregion Overrides of ActionStep

        #region Constructors

        public UpdateShell5CommunicationStep(CredentialWizardModel credentialWizardModel)
        {
            this.credentialWizardModel = credentialWizardModel;
        }

        #endregion Constructors

        #region Overrides of ExecuteStep

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            try
            {
                IDbProvider dbProvider = IoC.Instance.Get<IDbProvider>();
                IMessenger localMessenger = IoC.Instance.Get<IMessenger>();

                MessageCallback(Properties.Strings.UpdateShell5CommunicationStep_OnExecute_UpdateShell5CommunicationAuthentication);

                var item = GetMatchingCredentialItem(deviceId);

                if (item == null)
                {
                    Log.Debug(this, "No item selected, skip step.", null);
                    return true;
                }

                // The hash is computed before the context opens, so a hashing failure never
                // touches the database.
                string passwordHash = PasswordHashingService.HashPassword(item.Password);

                int credentialId = 0;

                using (Db.Db db = dbProvider.GetDb())
                {
                    // First throws when no device has this id, and device.Credentials must be
                    // loaded and non-null. Either failure lands in the catch, and the step returns
                    // false.
                    var device = db.Devices.Include(x => x.Credentials).First(x => x.Id == deviceId); 
                    device.Credentials.PasswordHash= passwordHash;
                    credentialId = device.Credentials.Id;
                    // Update marks the whole credentials row as modified, so SaveChangesAsync
                    // writes all of its columns, not just the hash.
                    db.Credentials.Update(device.Credentials);
                    await db.SaveChangesAsync();
                }
                // Reached only after the save completed, because any exception jumps to the catch
                // first. credentialId holds the id that was read inside the context.
                localMessenger.Send(new DbCredentialChangedMessage(credentialId, CredentialChangeType.Changed));
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(this, Properties.Strings.UpdateShell5CommunicationStep_OnExecute_Exception, ex);
                MessageCallback(string.Format(Properties.Strings.UpdateShell5CommunicationStep_OnExecute_Exception, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Exactly one item per device is allowed. Two or more throw, none returns null so the step
        /// is skipped, and an item of another type throws. For example, two items with DeviceId 7
        /// give an exception whose message carries count 2, and OnExecute reports that as failure.
        /// </summary>
        private CredentialItems.UserNameCredentialItem GetMatchingCredentialItem(int deviceId)
        {
            if (!credentialWizardModel.ItemChangesList.ContainsKey(CredentialStorageKeyEnum.UpdateShell5Communication))
            {
                Log.Error(this, "Could not find matching Credential Item. Key is not available.", null);
                return null;
            }

            var all = credentialWizardModel.ItemChangesList[CredentialStorageKeyEnum.UpdateShell5Communication].Where(x => x.DeviceId == deviceId).ToList();

            if (all.Count > 1)
            {
                Log.Error(this, $"Could not find matching Credential Item. Too many items were found. Item count {all.Count()}", null);
                throw new CredentialWizardItemNotFoundException($"Could not find matching Credential Item. Too many items were found. Item count {all.Count()}");
            }

            if (all.Count <= 0)
            {
                Log.Error(this, "No item was found. Maybe no password was set?", null);
                return null;
            }

            if (all.First() is CredentialItems.UserNameCredentialItem item)
            {
                return item;
            }

            Log.Error(this, $"Could not find matching Credential Item. Wrong item type. {all.First().GetType()}", null);
            throw new CredentialWizardItemNotFoundException("Could not find matching Credential Item. Wrong item type.");
        }

        #endregion Overrides of ExecuteStep
    }
}
