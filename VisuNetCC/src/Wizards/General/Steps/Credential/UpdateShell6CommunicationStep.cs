/*
 * Wizard action step that stores a device's Windows password in its credentials row. OnExecute
 * takes the single UserNameCredentialItem entered for the device from the shared
 * CredentialWizardModel, writes its password into the device's credentials and saves. After the
 * save it sends a credential-changed message and a forced invalid-password check request for the
 * device. No entry means success without changes, while lookup errors or any exception report a
 * message through MessageCallback and return false.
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

namespace VisuNetCC.Wizards.General.Steps.Credential
{
    public class UpdateShell6CommunicationStep : ActionStep
    {
        public override Action<string> MessageCallback { get; set; }
        public override string Title { get; } = Properties.Strings.UpdateShell6CommunicationStep_UpdateShell6CommunicationAuthentication;

        private readonly CredentialWizardModel credentialWizardModel;

        public UpdateShell6CommunicationStep(CredentialWizardModel credentialWizardModel)
        {
            this.credentialWizardModel = credentialWizardModel;
        }

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            try
            {
                var dbProvider = IoC.Instance.Get<IDbProvider>();
                var messenger = IoC.Instance.Get<IMessenger>();

                MessageCallback.Invoke(Properties.Strings.UpdateShell6CommunicationStep_OnExecute_UpdateShell6CommunicationAuthentication);

                // Lookup exceptions for too many entries or a wrong type are thrown inside the
                // try, so they end the step with false.
                var item = GetMatchingCredentialItem(deviceId);
                if (item == null)
                {
                    Log.Debug(this, "No item selected, skip step.");
                    return true;
                }

                int credentialId = 0;
                using (Db.Db db = dbProvider.GetDb())
                {
                    // Include loads the credentials navigation so it can be changed. First throws
                    // for an unknown device id, which the catch turns into false.
                    DeviceModel deviceModel = db.Devices.Include(x => x.Credentials).First(x => x.Id == deviceId);
                    // Unlike the Shell5 step, the password is stored in WindowsPassword as
                    // entered, not hashed.
                    deviceModel.Credentials.WindowsPassword = item.Password;

                    // The id is read while the context is open because the messages after the
                    // block need it.
                    credentialId = deviceModel.Credentials.Id;

                    db.Credentials.Update(deviceModel.Credentials);
                    await db.SaveChangesAsync();
                }
                // The messages follow the completed save, so a failed save sends neither.
                messenger.Send(new DbCredentialChangedMessage(credentialId, Infrastructure.DataTypes.CredentialChangeType.Changed));
                messenger.Send(new RequestForceInvalidPasswordCheckMessage(deviceId));
                return true;
            }
            catch (Exception e)
            {
                Log.Error(this, Properties.Strings.UpdateShell6CommunicationStep_OnExecute_Exception, e);
                MessageCallback.Invoke(string.Format(Properties.Strings.UpdateShell6CommunicationStep_OnExecute_Exception, e.Message));
                return false;
            }
        }

        /// <summary>
        /// Returns null when the storage key is absent or the device has no entry. It throws when
        /// there are several entries or the entry is not a UserNameCredentialItem.
        /// </summary>
        private UserNameCredentialItem GetMatchingCredentialItem(int deviceId)
        {
            if (!credentialWizardModel.ItemChangesList.ContainsKey(
                CredentialStorageKeyEnum.UpdateShell6Communication))
            {
                Log.Error(this, "Could not find matching Credential Item. Key is not available.");
                return null;
            }

            var matchingCredentialItems = credentialWizardModel.ItemChangesList[
                CredentialStorageKeyEnum.UpdateShell6Communication].Where(x => x.DeviceId == deviceId).ToList();

            // At most one entry per device is accepted. For example, two entries for device 5
            // throw rather than one being chosen.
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

            // The pattern match both checks the type and gives the typed item to return.
            if (matchingCredentialItems.First() is UserNameCredentialItem item)
            {
                return item;
            }
            Log.Error(this, $"Could not find matching Credential Item. Wrong item type. {matchingCredentialItems.First().GetType()}");
            throw new CredentialWizardItemNotFoundException("Could not find matching Credential Item. Wrong item type.");

        }
    }
}
