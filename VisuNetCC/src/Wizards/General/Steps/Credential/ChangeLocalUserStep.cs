/*
 * Changes local user passwords on a device through the maintenance service and then queues
 * dependent credentials so they get the new password. OnExecute takes this device's items under
 * ChangeLocalUser, skipping with success when none exist, then checks shell and service versions
 * in IsCompatible and calls ChangePasswordAsync over the given channel. Only when every password
 * change succeeds are matching auto-logon and RMShell6 communication credentials from
 * ICredentialItemProvider given the new password and appended to the UpdateAutoLogon and
 * UpdateShell6Communication lists of the shared ItemChangesList. EnsureListExist must run before
 * each Add helper, because those helpers index the lists directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceModel;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Interfaces;
using VisuNetCC.Models;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Credential.Models;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetServiceContracts;
using VisuNetServiceContracts.FaultContracts;
using DevExpress.Mvvm;

namespace VisuNetCC.Wizards.General.Steps.Credential
{
    /// <summary>
    /// The change local user step.
    /// </summary>
    public class ChangeLocalUserStep : ActionStep
    {
        /// <summary>
        /// Shared wizard state: its ItemChangesList supplies the ChangeLocalUser items and collects
        /// the credentials queued for update.
        /// </summary>
        private readonly CredentialWizardModel credentialWizardModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeLocalUserStep"/> class.
        /// </summary>
        /// <param name="credentialWizardModel">The credential wizard model.</param>
        public ChangeLocalUserStep(CredentialWizardModel credentialWizardModel)
        {
            this.credentialWizardModel = credentialWizardModel;
        }

        /// <inheritdoc/>
        public override Action<string> MessageCallback { get; set; }

        /// <inheritdoc/>
        public override string Title { get; } = Strings.ChangeLocalUserStep_ChangeLocalUserPassword;

        /// <inheritdoc/>
        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            try
            {
                var dbProvider = IoC.Instance.Get<IDbProvider>();
                var messenger = IoC.Instance.Get<IMessenger>();
                var credentialItemProvider = IoC.Instance.Get<ICredentialItemProvider>();
                // MessageCallback must be assigned before execution, since it is invoked without a
                // null check here, in the catch block and in the helpers.
                MessageCallback.Invoke(Strings.ChangeLocalUserStep_OnExecute_ChangeLocalUserPassword);

                // Null means the key is missing or no items exist for this device, and the step
                // then returns true; an item of the wrong type throws instead and fails the step
                // through the catch.
                var items = this.GetMatchingCredentialItems(deviceId);
                if (items == null)
                {
                    Log.Debug(this, "No item selected, skip step.");
                    return true;
                }

                // An unsupported device fails the step here, before any password is sent.
                if (!this.IsCompatible(deviceId, dbProvider))
                {
                    return false;
                }

                // If any single item fails, the step returns here, so nothing is queued for
                // auto-logon or communication updates.
                if (!await this.ChangePasswordAsync(items, channel))
                {
                    return false;
                }

                this.EnsureListExist(CredentialStorageKeyEnum.UpdateAutoLogon);
                this.AddAutoLogonToList(deviceId, credentialItemProvider, items);

                this.EnsureListExist(CredentialStorageKeyEnum.UpdateShell6Communication);
                this.AddCommunicationAddressToList(deviceId, credentialItemProvider, items);

                return true;
            }
            catch (Exception e)
            {
                Log.Error(this, Strings.ChangeLocalUserStep_OnExecute_Exception, e);
                MessageCallback.Invoke(string.Format(Strings.ChangeLocalUserStep_OnExecute_Exception, e.Message));
                return false;
            }
        }

        /// <summary>
        /// First throws if no device has this id, and that exception reaches OnExecute's catch;
        /// missing online data yields null versions for the tester.
        /// </summary>
        private bool IsCompatible(int deviceId, IDbProvider dbProvider)
        {
            var shellVersion = string.Empty;
            var serviceVersion = string.Empty;

            using (var db = dbProvider.GetDb())
            {
                var deviceModel = db.Devices.Include(x => x.OnlineData).First(x => x.Id == deviceId);
                shellVersion = deviceModel?.OnlineData?.OnlineData?.ShellVersion;
                serviceVersion = deviceModel?.OnlineData?.CurrentServiceVersion;
            }

            var versionCapabilityTester = new VersionCapabilityTester(serviceVersion, shellVersion);
            if (!versionCapabilityTester.SupportsChangeWindowsPasswordInterface())
            {
                Log.Warn(this, $"{Strings.ChangeLocalUserStep_OnExecute_NotSupported} {deviceId}");
                MessageCallback.Invoke(Strings.ChangeLocalUserStep_OnExecute_NotSupported);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the first item's type is checked: if it is wrong,
        /// CredentialWizardItemNotFoundException is thrown, and a later item of another type makes
        /// Cast throw during ToList.
        /// </summary>
        private List<OldPasswordAndUserNameCredentialItem> GetMatchingCredentialItems(int deviceId)
        {
            if (!this.credentialWizardModel.ItemChangesList.ContainsKey(CredentialStorageKeyEnum.ChangeLocalUser))
            {
                Log.Error(this, "Could not find matching Credential Item. Key is not available.");
                return null;
            }

            var list = this.credentialWizardModel.ItemChangesList[CredentialStorageKeyEnum.ChangeLocalUser].Where(x => x.DeviceId == deviceId).ToList();
            if (list.Count <= 0)
            {
                Log.Error(this, "No item was found. Maybe no password was set?");
                return null;
            }

            if (list.First() is OldPasswordAndUserNameCredentialItem)
            {
                return list.Cast<OldPasswordAndUserNameCredentialItem>().ToList();
            }
            else
            {
                Log.Error(this, $"Could not find matching Credential Item. Wrong item type. {list.First().GetType()}");
                throw new CredentialWizardItemNotFoundException("Could not find matching Credential Item. Wrong item type.");
            }
        }

        /// <summary>
        /// Every item is attempted even after a failure, and errors are collected per item, so the
        /// message lists all failures at once. The method returns false if any item failed, and
        /// passwords already changed for the other items stay changed.
        /// </summary>
        private async Task<bool> ChangePasswordAsync(
            List<OldPasswordAndUserNameCredentialItem> items,
            IRMShell4MaintenanceServiceClient channel)
        {
            Dictionary<OldPasswordAndUserNameCredentialItem, string> failedChangeAttemps = new Dictionary<OldPasswordAndUserNameCredentialItem, string>();

            foreach (OldPasswordAndUserNameCredentialItem currentItem in items)
            {
                try
                {
                    // The channel is cast to IRMShell4MaintenanceService; if that cast fails, the
                    // general catch below records the exception for this item.
                    await ((IRMShell4MaintenanceService)channel).ChangePasswordAsync(currentItem.UserName, currentItem.OldPassword, currentItem.Password);
                }
                catch (FaultException<InvalidCredentialsFault> ex)
                {
                    // This default text is kept only if the resource lookup throws; for ErrorCode
                    // 3 the lookup key is "InvalidCredentialsFaultReturnCode_3", and a missing key
                    // makes GetString return null.
                    string errorMessage = "Invalid Credentials.";
                    try
                    {
                        errorMessage = Properties.Enums.ResourceManager.GetString($"InvalidCredentialsFaultReturnCode_{ex.Detail.ErrorCode}");
                    }
                    catch (Exception exc)
                    {
                        Log.Error(this, "Could not get enum localization of InvalidCredentialsFaultReturnCode.", exc);
                    }

                    failedChangeAttemps.Add(currentItem, errorMessage);
                    Log.Error(this, "Could not change the password. Invalid Credentials. " + errorMessage, ex);
                    continue;
                }
                catch (Exception ex)
                {
                    Log.Error(this, "Could not set the password.", ex);
                    failedChangeAttemps.Add(currentItem, "An exception occured: " + ex.Message);
                    continue;
                }
            }

            if (failedChangeAttemps.Count > 0)
            {
                // The header has no trailing line break, so the first failure entry follows it on
                // the same line, and each entry ends with a line break.
                StringBuilder sb = new StringBuilder("Could not change the password.");
                foreach (KeyValuePair<OldPasswordAndUserNameCredentialItem, string> failedItem in failedChangeAttemps)
                {
                    sb.AppendLine("Device: " + failedItem.Key.DeviceName + " - User: " + failedItem.Key.UserName + " - Error: " + failedItem.Value + ".");
                }

                sb.AppendLine("Due to the error, the Auto Logon was not refreshed!");
                MessageCallback.Invoke(sb.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds an empty list only when the key is absent, so lists already filled by earlier steps
        /// are kept.
        /// </summary>
        private void EnsureListExist(CredentialStorageKeyEnum key)
        {
            if (!this.credentialWizardModel.ItemChangesList.ContainsKey(key))
            {
                this.credentialWizardModel.ItemChangesList.Add(key, new List<CredentialItem>());
            }
        }

        private void AddAutoLogonToList(
            int deviceId,
            ICredentialItemProvider credentialItemProvider,
            List<OldPasswordAndUserNameCredentialItem> items)
        {
            var autoLogonCreds = credentialItemProvider.GetAutoLogonCredentials().Where(x => x.DeviceId == deviceId).ToList();

            if (autoLogonCreds.Any())
            {
                foreach (OldPasswordAndUserNameCredentialItem currentItem in items)
                {
                    var updateItemAutoLogon = autoLogonCreds.Where(x =>
                    {
                        string[] split = x.UserName.Split(new char[] { '\\' });
                        return (split.Length == 2) && string.Equals(split[1], currentItem.UserName);
                    }).ToList();

                    if (updateItemAutoLogon.Any())
                    {
                        // Only the first match per item is updated; the provider's credential
                        // object has its Password overwritten and is then queued.
                        updateItemAutoLogon[0].Password = currentItem.Password;
                        this.credentialWizardModel.ItemChangesList[CredentialStorageKeyEnum.UpdateAutoLogon].Add(updateItemAutoLogon[0]);
                    }
                }
            }
        }

        private void AddCommunicationAddressToList(
            int deviceId,
            ICredentialItemProvider credentialItemProvider,
            List<OldPasswordAndUserNameCredentialItem> items)
        {
            // Communication credentials are matched on the exact, case-sensitive user name with no
            // domain splitting, unlike the auto-logon match.
            var communicationAddress = credentialItemProvider.GetRMShell6CommunicationCredentials().Where(x => x.DeviceId == deviceId).ToList();

            if (communicationAddress.Any())
            {
                foreach (OldPasswordAndUserNameCredentialItem currentItem in items)
                {
                    var updateCommunicationAddress = communicationAddress.Where(x => string.Equals(x.UserName, currentItem.UserName)).ToList();

                    if (updateCommunicationAddress.Any())
                    {
                        // As with auto-logon, only the first match gets the new password, is
                        // changed in place and is queued under UpdateShell6Communication.
                        updateCommunicationAddress[0].Password = currentItem.Password;
                        this.credentialWizardModel.ItemChangesList[CredentialStorageKeyEnum.UpdateShell6Communication].Add(updateCommunicationAddress[0]);
                    }
                }
            }
        }
    }
}
