/*
 * Enables automatic logon on a remote device as a step of the credential wizard. OnExecute first
 * checks the device's license, then reads its service and shell versions from the database and
 * takes the user name credential entered for the device from the shared CredentialWizardModel. If
 * the version supports it, the step splits the user name and sends it with the password over the
 * maintenance service channel. A missing item or an unsupported version returns true; a missing
 * license, a malformed name, an invalid-credentials fault or any other exception returns false.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Infrastructure;
using VisuNetCC.Wizards.Credential.Models;
using VisuNetServiceContracts;
using VisuNetServiceContracts.FaultContracts;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Models;

namespace VisuNetCC.Wizards.General.Steps.Credential
{
    public class UpdateAutoLogonStep : ActionStep
    {
        private readonly CredentialWizardModel credentialWizardModel;
        /// <summary>
        /// Resolved from the IoC container anew on every OnExecute call, not in the constructor.
        /// </summary>
        private LicenseChecker licenseChecker;

        public override Action<string> MessageCallback { get; set; }
        public override string Title { get; } = Properties.Strings.UpdateAutoLogonStep_UpdateAutoLogon;

        public UpdateAutoLogonStep(CredentialWizardModel credentialWizardModel)
        {
            this.credentialWizardModel = credentialWizardModel;
        }

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            try
            {
                licenseChecker = IoC.Instance.Get<LicenseChecker>();
                MessageCallback.Invoke(Properties.Strings.UpdateAutoLogonStep_OnExecute_UpdateAutoLogon);

                // The license check runs before any database or channel work, and an unlicensed
                // device fails the step instead of skipping it.
                if (!licenseChecker.RmHasCCLicense(deviceId))
                {
                    Log.Warn(this, $"{Properties.Strings.UpdateAutoLogonStep_OnExecute_InvalidLicense} {deviceId}");
                    MessageCallback.Invoke(Properties.Strings.UpdateAutoLogonStep_OnExecute_InvalidLicense);
                    return false;
                }

                var dbProvider = IoC.Instance.Get<Db.Interfaces.IDbProvider>();

                var shellVersion = string.Empty;
                var currentServiceVersion = string.Empty;
                using (var db = dbProvider.GetDb())
                {
                    // First throws if the id matches no device, which the general catch turns into
                    // false. The versions are read before the item lookup, so this query also runs
                    // when the step is later skipped.
                    var device = db.Devices
                        .Include(x => x.OnlineData)
                        .First(x => x.Id == deviceId);
                    shellVersion = device?.OnlineData?.OnlineData?.ShellVersion;
                    currentServiceVersion = device?.OnlineData?.CurrentServiceVersion;
                }

                //get item to use
                UserNameCredentialItem matchingUserNameItem = GetMatchingCredentialItem(deviceId);
                // A null item, from a missing key or no entry for this device, skips the step with
                // true.
                if (matchingUserNameItem == null)
                {
                    Log.Debug(this, "No item selected, skip step.");
                    return true;
                }
                
                // Unsupported versions are reported but return true, the same as the skip for a
                // missing item.
                if (!new VersionCapabilityTester(currentServiceVersion, shellVersion).SupportsAutoLogonInterface())
                {
                    Log.Warn(this, $"{Properties.Strings.UpdateAutoLogonStep_OnExecute_NotSupported} {deviceId}");
                    MessageCallback.Invoke(Properties.Strings.UpdateAutoLogonStep_OnExecute_NotSupported);
                    return true;
                }

                var autologonCredentials = matchingUserNameItem.UserName.Split('\\');
                if (autologonCredentials.Length != 2)
                {
                    Log.Warn(this, Properties.Strings.UpdateAutoLogonStep_OnExecute_InvalidUserFormat);
                    MessageCallback.Invoke(Properties.Strings.UpdateAutoLogonStep_OnExecute_InvalidUserFormat);
                    return false;
                }

                // Passes the part after the backslash first and the domain part second, so for
                // CORP\op1 the call gets op1, then CORP, then the password.
                await channel.EnableAutoLogon(autologonCredentials[1], autologonCredentials[0], matchingUserNameItem.Password);

                return true;
            }
            catch (FaultException<InvalidCredentialsFault> fault)
            {
                // This fallback text is kept only if the resource lookup below throws. The clause
                // must come before the general Exception catch, because C# rejects a specific
                // catch placed after a more general one.
                var invalidCredentialsDetails = "Invalid Credentials.";
                try
                {
                    // Builds the resource key from the fault's error code, so code 3 looks up
                    // InvalidCredentialsFaultReturnCode_3 in the Enums resources.
                    invalidCredentialsDetails = Properties.Enums.ResourceManager.GetString($"InvalidCredentialsFaultReturnCode_{fault.Detail.ErrorCode}");
                }
                catch (Exception ex)
                {
                    Log.Error(this, "Could not get enum localization of InvalidCredentialsFaultReturnCode.", ex);
                }

                MessageCallback.Invoke($"Update Auto Logon failed. {invalidCredentialsDetails}");
                Log.Error(this, $"Could not upload the autologon settings. Invalid Credentials. {invalidCredentialsDetails}", fault);
                return false;    
            }
            catch (Exception ex)
            {
                Log.Error(this, "Update Auto Logon failed.", ex);
                MessageCallback.Invoke(string.Format(Properties.Strings.UpdateAutoLogonStep_OnExecute_Exception, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Has the same rules as the screen saver lookup, but uses the UpdateAutoLogon key and
        /// UserNameCredentialItem. A missing key or no match gives null, while several matches or
        /// an entry of another type throw, which the general catch in OnExecute turns into false.
        /// </summary>
        private UserNameCredentialItem GetMatchingCredentialItem(int deviceId)
        {
            if (!credentialWizardModel.ItemChangesList.ContainsKey(CredentialStorageKeyEnum.UpdateAutoLogon))
            {
                Log.Error(this, "Could not find matching Credential Item. Key is not available.");
                return null;
            }

            var matchingDevicelist = credentialWizardModel.ItemChangesList[CredentialStorageKeyEnum.UpdateAutoLogon]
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

            var autoLogonCredentials = matchingDevicelist.First() as UserNameCredentialItem;
            if (autoLogonCredentials != null)
                return autoLogonCredentials;

            Log.Error(this, $"Could not find matching Credential Item. Wrong item type. {matchingDevicelist.First().GetType()}");
            throw new CredentialWizardItemNotFoundException($"Could not find matching Credential Item. Wrong item type.");
        }
    }
}
