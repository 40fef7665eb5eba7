/*
 * Stores the password from the wizard's UpdateShell6Communication change as the Windows password
 * in a device's credentials. OnExecute takes one matching item from GetMatchingCredentialItem,
 * loads the device with its credentials, writes the password and saves. It then sends a
 * DbCredentialChangedMessage carrying the credential id. No matching item means the step is
 * skipped and reports success. A duplicate or wrongly typed item, a missing device or a failed
 * save all end in the catch, which logs, reports through MessageCallback and returns false.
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
    public class UpdateShell6CommunicationStep : ActionStep
    {
        /// <summary>
        /// Holds the pending changes; only the UpdateShell6Communication entry is consulted.
        /// </summary>
        private readonly CredentialWizardModel credentialWizardModel;

        #region Overrides of ActionStep

        public override Action<string> MessageCallback { get; set; }

        public override string Title { get; } = Properties.Strings.UpdateShell6CommunicationStep_UpdateShell6CommunicationAuthentication;

        #endregion Overrides of ActionStep

        #region Constructors

        public UpdateShell6CommunicationStep(CredentialWizardModel credentialWizardModel)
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

                MessageCallback(Properties.Strings.UpdateShell6CommunicationStep_OnExecute_UpdateShell6CommunicationAuthentication);

                var item = GetMatchingCredentialItem(deviceId);

                // Null stands for a missing key or no item for this device, and both are treated
                // as nothing to change.
                if (item == null)
                {
                    Log.Debug(this, "No item selected, skip step.", null);
                    return true;
                }

                int credentialId = 0;

                using (Db.Db db = dbProvider.GetDb())
                {
                    var device = db.Devices.Include(x => x.Credentials).First(x => x.Id == deviceId); 
                    // The password is assigned as entered; no hashing happens in this step.
                    device.Credentials.WindowsPassword = item.Password;
                    credentialId = device.Credentials.Id;
                    db.Credentials.Update(device.Credentials);
                    // Awaited inside the using block so the context stays alive until the write
                    // finishes. Disposing the context earlier would break the pending save.
                    await db.SaveChangesAsync();
                }
                // Reached only after a successful save; the message tells recipients which
                // credential row changed.
                localMessenger.Send(new DbCredentialChangedMessage(credentialId, CredentialChangeType.Changed));
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(this, Properties.Strings.UpdateShell6CommunicationStep_OnExecute_Exception, ex);
                MessageCallback(string.Format(Properties.Strings.UpdateShell6CommunicationStep_OnExecute_Exception, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Filters the UpdateShell6Communication entries by device id. More than one match, or a
        /// match that is not a UserNameCredentialItem, throws
        /// CredentialWizardItemNotFoundException, and no match returns null. The throw happens
        /// inside OnExecute's try, so it becomes a false result with a message rather than an
        /// unhandled error.
        /// </summary>
        private CredentialItems.UserNameCredentialItem GetMatchingCredentialItem(int deviceId)
        {
            if (!credentialWizardModel.ItemChangesList.ContainsKey(CredentialStorageKeyEnum.UpdateShell6Communication))
            {
                Log.Error(this, "Could not find matching Credential Item. Key is not available.", null);
                return null;
            }

            var all = credentialWizardModel.ItemChangesList[CredentialStorageKeyEnum.UpdateShell6Communication].Where(x => x.DeviceId == deviceId).ToList();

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
