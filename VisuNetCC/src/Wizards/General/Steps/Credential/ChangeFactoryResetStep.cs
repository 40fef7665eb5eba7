/*
 * Stores a new factory-reset password for one device as a salted hash in its offline security
 * settings, as one action step of a wizard. OnExecute reads the device's online data and asks a
 * VersionCapabilityTester whether factory-reset passwords are supported; if not, it returns true
 * with a notice. Otherwise GetMatchingCredentialItem takes the one CredentialItem queued under
 * ChangeFactoryReset for this device. FactoryResetPasswordService produces a salt and a hash, both
 * are saved to SecuritySettings, and a DbDeviceChangedMessage is sent. Exceptions, including
 * lookup errors, are logged and reported, and the step returns false.
 */
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using RMShell.FactoryReset.Shared.Services;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Models;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Credential.Models;
using VisuNetRMShell4ServiceClient.Interfaces;

namespace VisuNetCC.Wizards.General.Steps.Credential
{
    public class ChangeFactoryResetStep : ActionStep
    {

        /// <summary>
        /// Wizard-wide state shared with other steps; only its ChangeFactoryReset entries are read
        /// here.
        /// </summary>
        private readonly CredentialWizardModel credentialWizardModel;

        public override Action<string> MessageCallback { get; set; }
        public override string Title { get; } = Strings.ChangeFactoryResetStep_Title;

        public ChangeFactoryResetStep(CredentialWizardModel credentialWizardModel)
        {
            this.credentialWizardModel = credentialWizardModel;
        }

        /// <summary>
        /// True means the hash was saved or the step was skipped; false means security settings
        /// were missing or something threw. The channel and context arguments are unused, so
        /// nothing is sent to the device from this method.
        /// </summary>
        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            try
            {
                MessageCallback.Invoke(Strings.ChangeFactoryResetStep_OnExecute_ChangeFactoryResetPassword);
                var dbProvider = IoC.Instance.Get<IDbProvider>();
                var messenger = IoC.Instance.Get<IMessenger>();
                var oldShellVersion = string.Empty;
                var oldCsVersion = string.Empty;
                // When no device row matches deviceId, First throws. The catch turns that into a
                // false result, and absent online data just leaves both versions null.
                using (var db = dbProvider.GetDb())
                {
                    var device = db.Devices
                        .Include(x => x.OnlineData)
                        .First(x => x.Id == deviceId);
                    oldShellVersion = device?.OnlineData?.OnlineData?.ShellVersion;
                    oldCsVersion = device?.OnlineData?.CurrentServiceVersion;
                }
                var tester = new VersionCapabilityTester(oldCsVersion, oldShellVersion);
                // Checked before the credential lookup, so unsupported devices pass without
                // reading or validating the queued item.
                if (!tester.SupportsFactoryResetPassword())
                {
                    Log.Warn(this, $"{Strings.ChangeFactoryResetStep_OnExecute_NotSupported} {deviceId}");
                    MessageCallback.Invoke(Strings.ChangeFactoryResetStep_OnExecute_NotSupported);
                    return true;
                }

                //Change Credential
                var credentialItem = GetMatchingCredentialItem(deviceId);
                // Null means no ChangeFactoryReset key or no item for this device, and the step is
                // skipped as a success.
                if (credentialItem == null)
                {
                    Log.Debug(this, "No item selected, skip step.");
                    return true;
                }
                // A new salt is generated on every run, so running the step twice with the same
                // password stores different salt and hash pairs. The hash only has meaning
                // together with the salt saved beside it.
                var salt = FactoryResetPasswordService.GenerateSalt();
                var hashedPassword = FactoryResetPasswordService.HashPassword(credentialItem.Password, salt);

                using (var db = dbProvider.GetDb())
                {
                    // Loaded again in a fresh context with OfflineData included, since the earlier
                    // query only included OnlineData.
                    var device = db.Devices
                        .Include(x => x.OfflineData)
                        .First(x => x.Id == deviceId);

                    // The check runs down to SecuritySettings because both values are written
                    // there; a gap anywhere in that chain fails the step without an exception.
                    if (device?.OfflineData?.OfflineData?.SecuritySettings == null)
                    {
                        Log.Error(this, Strings.ChangeFactoryResetStep_OnExecute_NoOfflineData);
                        MessageCallback.Invoke(Strings.ChangeFactoryResetStep_OnExecute_NoOfflineData);
                        return false;
                    }
                    // Salt and hash are set together before one SaveChangesAsync call, so both are
                    // written in the same save.
                    device.OfflineData.OfflineData.SecuritySettings.FactoryResetSalt = salt;
                    device.OfflineData.OfflineData.SecuritySettings.FactoryResetPassword = hashedPassword;
                    db.OfflineData.Update(device.OfflineData);
                    // Because of ConfigureAwait(false), the code after this await, including
                    // messenger.Send, may run off the caller's synchronization context.
                    await db.SaveChangesAsync().ConfigureAwait(false);
                }

                // Reached only after a successful save, so subscribers hear of the device only
                // when its stored data changed.
                messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(this, Strings.ChangeFactoryResetStep_OnExecute_Exception, ex);
                MessageCallback.Invoke(string.Format(Strings.ChangeFactoryResetStep_OnExecute_Exception, ex.Message));
                return false;
            }

        }

        /// <summary>
        /// Returns null for a missing key or zero items, and throws when more than one item or a
        /// non-CredentialItem matches. For example, items for devices 3, 3 and 8 make deviceId 3
        /// throw with count 2, while deviceId 8 returns its item.
        /// </summary>
        private CredentialItem GetMatchingCredentialItem(int deviceId)
        {
            if (!credentialWizardModel.ItemChangesList.ContainsKey(CredentialStorageKeyEnum.ChangeFactoryReset))
            {
                Log.Error(this, "Could not find matching Credential Item. Key is not available.");
                return null;
            }

            // Materialised once, so each check below sees the same filtered items.
            var credentialItems = credentialWizardModel.ItemChangesList[CredentialStorageKeyEnum.ChangeFactoryReset].Where(x => x.DeviceId == deviceId).ToList();
            if (credentialItems.Count > 1)
            {
                Log.Error(this, $"Could not find matching Credential Item. Too many items were found. Item count {credentialItems.Count()}");
                throw new CredentialWizardItemNotFoundException($"Could not find matching Credential Item. Too many items were found. Item count {credentialItems.Count()}");
            }
            if (credentialItems.Any() == false)
            {
                Log.Error(this, "No item was found. Maybe no password was set?");
                return null;
            }
            // Only a CredentialItem exposes the Password hashed in OnExecute, so any other type is
            // treated as an error.
            if (credentialItems.First() is CredentialItem credentialItem)
            {
                return credentialItem;
            }
            Log.Error(this, $"Could not find matching Credential Item. Wrong item type. {credentialItems.First().GetType()}");
            throw new CredentialWizardItemNotFoundException("Could not find matching Credential Item. Wrong item type.");
        }
    }
}
