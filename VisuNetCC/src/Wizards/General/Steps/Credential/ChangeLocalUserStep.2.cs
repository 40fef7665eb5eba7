/*
 * Changes the passwords of local users on one device, using credential items that the wizard model
 * queues under ChangeLocalUser for that device, and sends each change over the maintenance
 * channel. The step first reads the shell and service versions from the database and skips with
 * success when the device cannot change Windows passwords. Only after every change succeeds are
 * the new passwords copied into the device's matching auto-logon and Shell6 communication
 * credentials. Those credentials are then queued in the same ItemChangesList under their own keys.
 * Any failure is logged, reported through MessageCallback and returned as false rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Db.Models;
using VisuNetCC.Interfaces;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Models;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Credential.Models;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetServiceContracts;
using DevExpress.Mvvm;

namespace VisuNetCC.Wizards.General.Steps.Credential
{
    public class ChangeLocalUserStep : ActionStep
    {
        /// <summary>
        /// This step reads the ChangeLocalUser entries of this model's ItemChangesList and adds to
        /// its UpdateAutoLogon and UpdateShell6Communication entries.
        /// </summary>
        readonly CredentialWizardModel credentialWizardModel;

        public override Action<string> MessageCallback { get; set; }

        public override string Title { get; } = Strings.ChangeLocalUserStep_ChangeLocalUserPassword;

        public ChangeLocalUserStep(CredentialWizardModel credentialWizardModel)
        {
            this.credentialWizardModel = credentialWizardModel;
        }

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            try
            {
                var db = IoC.Instance.Get<IDbProvider>();
                var messanger = IoC.Instance.Get<IMessenger>();
                var credentialItemProvider = IoC.Instance.Get<ICredentialItemProvider>();

                // MessageCallback is invoked without a null check here and in every branch below,
                // so it must be assigned before the step runs.
                MessageCallback.Invoke(Strings.ChangeLocalUserStep_OnExecute_ChangeLocalUserPassword);

                // if the choosen IS does not support the changed API, we skip this step!
                var version = string.Empty;
                var serviceVersion = string.Empty;

                using (var disposableDb = db.GetDb())
                {
                    // First throws when no device has this id; the outer catch then turns that
                    // into a false result. Include loads OnlineData in the same query, so the
                    // version strings can still be read after the context is disposed.
                    var device = disposableDb.Devices.Include(x => x.OnlineData).First(x => x.Id == deviceId);
                    version = device?.OnlineData?.OnlineData?.ShellVersion;
                    serviceVersion = device?.OnlineData?.CurrentServiceVersion;
                }

                var validator = new VersionCapabilityTester(serviceVersion, version);
                // An unsupported device counts as a successful step, so the wizard goes on without
                // any password being changed.
                if (!validator.SupportsChangeWindowsPasswordInterface())
                {
                    Log.Warn(this, $"{Strings.ChangeLocalUserStep_OnExecute_NotSupported} {deviceId}");
                    MessageCallback.Invoke(Strings.ChangeLocalUserStep_OnExecute_NotSupported);
                    return true;
                }

                // step execute
                var credentialItems = GetMatchingCredentialItems(deviceId);

                // A null result means either that the ChangeLocalUser key is missing or that no
                // item for this device was found; both are treated as nothing to do.
                if (credentialItems == null)
                {
                    // there is still no password available, skip
                    Log.Debug(this, "No item selected, skip step.");
                    return true;
                }

                // Every item is attempted even if an earlier one fails; only the last exception is
                // kept and rethrown after the loop.
                Exception exceptionOnExecute = null;

                // at this point it does not matter whether the default user is changed or not.
                foreach (var currentItem in credentialItems)
                {
                    try
                    {
                        await channel.ChangePasswordAsync(currentItem.UserName, currentItem.OldPassword, currentItem.Password);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(this, "Could not set the password.", ex);
                        exceptionOnExecute = ex;
                    }
                }

                // file the exception
                if (exceptionOnExecute != null)
                {
                    // The rethrow is caught by the outer handler, so the model updates below run
                    // only when all password changes succeeded.
                    throw exceptionOnExecute;
                }

                // update the model for the auto logon domains
                if (!credentialWizardModel.ItemChangesList.ContainsKey(CredentialStorageKeyEnum.UpdateAutoLogon))
                {
                    // The list is created even when nothing will match, so the key exists after
                    // this step has run.
                    credentialWizardModel.ItemChangesList.Add(CredentialStorageKeyEnum.UpdateAutoLogon, new List<CredentialItem>());
                }

                // get all items that match the current device before
                var autoLogonCredentialItems = credentialItemProvider.GetAutoLogonCredentials().Where(x => x.DeviceId == deviceId).ToList();

                if (autoLogonCredentialItems.Any())
                {

                    // we do it this way: only update relevant items from the list
                    foreach (var currentItem in credentialItems)
                    {
                        // first find all the correct matching items in the model.
                        // the name might not be exactly the same: currentItem does not contain the domain info, the model does.
                        var matchingItems = autoLogonCredentialItems.Where(x =>
                    {
                        // Auto-logon names carry a domain, so a name such as DOMAIN\operator
                        // splits into two parts and "operator" is compared with the local user
                        // name, case-sensitively. Names without a backslash, or with more than
                        // one, never match.
                        var credentialName = x.UserName.Split('\\');
                        return credentialName.Length == 2 && string.Equals(credentialName[1], currentItem.UserName);
                    }).ToList();

                        if (matchingItems.Any())
                        {
                            // Only the first match gets the new password and is queued; other
                            // items with the same name keep their old password. The provider's
                            // item is changed in place.
                            var matchingItem = matchingItems.First();
                            matchingItem.Password = currentItem.Password;
                            credentialWizardModel.ItemChangesList[CredentialStorageKeyEnum.UpdateAutoLogon].Add(matchingItem);
                        }
                    }
                }

                // update the model for the Shell6 Communication
                if (!credentialWizardModel.ItemChangesList.ContainsKey(CredentialStorageKeyEnum.UpdateShell6Communication))
                {
                    credentialWizardModel.ItemChangesList.Add(CredentialStorageKeyEnum.UpdateShell6Communication, new List<CredentialItem>());
                }

                // get all items that match the current device before
                var shell6CommunicationCredentialItems = credentialItemProvider.GetRMShell6CommunicationCredentials().Where(x => x.DeviceId == deviceId).ToList();

                if (shell6CommunicationCredentialItems.Any())
                {
                    foreach (var currentItem in credentialItems)
                    {
                        // Unlike auto-logon items, Shell6 communication names are compared whole,
                        // with no domain part removed, and case-sensitively.
                        var matchingItems = shell6CommunicationCredentialItems.Where(x => string.Equals(x.UserName, currentItem.UserName)).ToList();

                        if (matchingItems.Any())
                        {
                            var matchingItem = matchingItems.First();
                            matchingItem.Password = currentItem.Password;
                            credentialWizardModel.ItemChangesList[CredentialStorageKeyEnum.UpdateShell6Communication]
                                .Add(matchingItem);
                        }
                    }
                }

                // The auto-logon and Shell6 updates only queue changed items in the model and do
                // not change the step's result.
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(this, Strings.ChangeLocalUserStep_OnExecute_Exception, ex);
                // The exception message is put into the localized text, so the user sees why the
                // step failed.
                MessageCallback.Invoke(string.Format(Strings.ChangeLocalUserStep_OnExecute_Exception, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Gives back the items queued under ChangeLocalUser for this device, or null if the key or
        /// the items are missing. Only the type of the first item is checked: when it is of another
        /// type an exception is thrown, and Cast throws if any later item is of another type.
        /// OnExecute catches both and returns false.
        /// </summary>
        private List<OldPasswordAndUserNameCredentialItem> GetMatchingCredentialItems(int deviceId)
        {
            if (!credentialWizardModel.ItemChangesList.ContainsKey(CredentialStorageKeyEnum.ChangeLocalUser))
            {
                Log.Error(this, "Could not find matching Credential Item. Key is not available.");
                return null;
            }
            else
            {
                var credentialItems = credentialWizardModel.ItemChangesList[CredentialStorageKeyEnum.ChangeLocalUser]
                                                           .Where(x => x.DeviceId == deviceId).ToList();

                if (credentialItems.Count <= 0)
                {
                    Log.Error(this, "No item was found. Maybe no password was set?");
                    return null;
                }
                else if (credentialItems.First() is OldPasswordAndUserNameCredentialItem)
                {
                    return credentialItems.Cast<OldPasswordAndUserNameCredentialItem>().ToList();
                }
                else
                {
                    Log.Error(this, $"Could not find matching Credential Item. Wrong item type. {credentialItems.First().GetType()}");
                    throw new CredentialWizardItemNotFoundException("Could not find matching Credential Item. Wrong item type.");
                }
            }
        }
    }
}
