/*
 * Writes new passwords for local device users into the device's stored offline security settings,
 * as a wizard action step. OnExecute takes this device's items queued under ChangeLocalUserRole
 * through GetMatchingCredentialItem and reports success without work if there are none. It reads
 * the shell and service versions from the device's online data and skips the change when the
 * device supports the Windows authentication mechanism. Otherwise each item's password is
 * encrypted and saved into either AdministratorPassword or EngineerPassword, and Administrator
 * items are also queued under UpdateShell5Communication. The wizard model's ItemChangesList is
 * shared state that this step both reads and extends.
 */
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Models;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Credential.Models;
using VisuNetRMShell4ServiceClient.Interfaces;

namespace VisuNetCC.Wizards.General.Steps.Credential
{
    /// <summary>
    /// The change local user role step.
    /// </summary>
    public class ChangeLocalUserRoleStep : ActionStep
    {
        /// <summary>
        /// Shared wizard state: ItemChangesList supplies this step's input under
        /// ChangeLocalUserRole and receives its output under UpdateShell5Communication.
        /// </summary>
        private readonly CredentialWizardModel credentialWizardModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeLocalUserRoleStep"/> class.
        /// </summary>
        /// <param name="credentialWizardModel">The credential wizard model.</param>
        public ChangeLocalUserRoleStep(CredentialWizardModel credentialWizardModel)
        {
            this.credentialWizardModel = credentialWizardModel;
        }

        /// <inheritdoc/>
        public override Action<string> MessageCallback { get; set; }

        /// <inheritdoc/>
        public override string Title { get; } = Strings.ChangeLocalUserRoleStep_ChangeLocalUserRolePassword;

        /// <inheritdoc/>
        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            try
            {
                var dbProvider = IoC.Instance.Get<IDbProvider>();
                var messenger = IoC.Instance.Get<IMessenger>();
                var encryptionService = IoC.Instance.Get<IPasswordEncryptionService>();
                // MessageCallback must be assigned before execution, since it is invoked without a
                // null check both here and in the catch block.
                MessageCallback.Invoke(Strings.ChangeLocalUserRoleStep_OnExecute_ChangeLocalUserRolePassword);

                var items = this.GetMatchingCredentialItem(deviceId);
                // A null result covers both a missing key and no items for this device, and either
                // case counts as nothing to do, so the step returns true.
                if (items == null)
                {
                    Log.Debug(this, "No item selected, skip step.");
                    return true;
                }
                else
                {
                    var shellVersion = string.Empty;
                    var serviceVersion = string.Empty;

                    // The versions are read in a short-lived context that is disposed before the
                    // loop opens its own contexts.
                    using (var db = dbProvider.GetDb())
                    {
                        // First throws if no device has this id, and the outer catch turns that
                        // into a failed step; a missing online data record instead yields null
                        // versions.
                        var deviceModel = db.Devices.Include(x => x.OnlineData).First(x => x.Id == deviceId);
                        shellVersion = deviceModel?.OnlineData?.OnlineData?.ShellVersion;
                        serviceVersion = deviceModel?.OnlineData?.CurrentServiceVersion;
                    }

                    var versionCapabilityTester = new VersionCapabilityTester(serviceVersion, shellVersion);
                    // Devices that support Windows authentication are not changed, yet the step
                    // still returns true, reporting only a warning.
                    if (versionCapabilityTester.SupportsWindowsAuthenticationMechanism())
                    {
                        Log.Warn(this, $"{Strings.ChangeLocalUserRoleStep_OnExecute_NotSupported} {deviceId}");
                        MessageCallback.Invoke(Strings.ChangeLocalUserRoleStep_OnExecute_NotSupported);
                        return true;
                    }

                    // Creating the list up front lets the Add inside the loop index it without a
                    // KeyNotFoundException.
                    if (!this.credentialWizardModel.ItemChangesList.ContainsKey(CredentialStorageKeyEnum.UpdateShell5Communication))
                    {
                        this.credentialWizardModel.ItemChangesList.Add(CredentialStorageKeyEnum.UpdateShell5Communication, new List<CredentialItem>());
                    }

                    // Each item gets its own context and save, so items already processed stay
                    // persisted if a later item fails on missing security settings.
                    foreach (var currentItem in items)
                    {
                        var encryptedPassword = encryptionService.Encrypt(currentItem.Password);
                        using (var db = dbProvider.GetDb())
                        {
                            var deviceModel = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);
                            // Missing offline data or security settings ends the whole step with
                            // false.
                            if (deviceModel?.OfflineData?.OfflineData?.SecuritySettings == null)
                            {
                                Log.Error(this, Strings.ChangeLocalUserRoleStep_OnExecute_OfflineDataFail);
                                MessageCallback.Invoke(Strings.ChangeLocalUserRoleStep_OnExecute_OfflineDataFail);
                                return false;
                            }

                            // The comparison is ordinal and case-sensitive, so any other name,
                            // including "administrator" in lower case, writes EngineerPassword.
                            if (string.Equals("Administrator", currentItem.UserName))
                            {
                                deviceModel.OfflineData.OfflineData.SecuritySettings.AdministratorPassword = encryptedPassword;
                                this.credentialWizardModel.ItemChangesList[CredentialStorageKeyEnum.UpdateShell5Communication].Add(currentItem);
                            }
                            else
                            {
                                deviceModel.OfflineData.OfflineData.SecuritySettings.EngineerPassword = encryptedPassword;
                            }

                            // The offline data entity is marked as modified, so the save writes
                            // the changed password.
                            db.OfflineData.Update(deviceModel.OfflineData);
                            await db.SaveChangesAsync();
                        }

                        messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from the database or from the item cast, makes the
                // step fail with false.
                Log.Error(this, Strings.ChangeLocalUserRoleStep_OnExecute_Exception, e);
                MessageCallback.Invoke(string.Format(Strings.ChangeLocalUserRoleStep_OnExecute_Exception, e.Message));
                return false;
            }
        }

        /// <summary>
        /// Returns null instead of an empty list for both the missing key and the no-match case, so
        /// OnExecute needs a single skip check.
        /// </summary>
        private List<UserNameCredentialItem> GetMatchingCredentialItem(int deviceId)
        {
            if (!this.credentialWizardModel.ItemChangesList.ContainsKey(CredentialStorageKeyEnum.ChangeLocalUserRole))
            {
                Log.Error(this, "Could not find matching Credential Item. Key is not available.");
                return null;
            }

            // Filtering by DeviceId before Cast means only this device's items must be
            // UserNameCredentialItem; if one is not, Cast throws during ToList and OnExecute's
            // catch fails the step.
            var list = this.credentialWizardModel.ItemChangesList[CredentialStorageKeyEnum.ChangeLocalUserRole].Where(x => x.DeviceId == deviceId).Cast<UserNameCredentialItem>().ToList();
            if (list.Count <= 0)
            {
                Log.Error(this, "No item was found. Maybe no password was set?");
                return null;
            }

            return list;
        }
    }
}
