/*
 * Sets auto-logon on a device as one step of the credential wizard by sending the queued user name
 * and password over the maintenance service channel. OnExecute first requires a CC license for the
 * device. It then reads the device's shell and service versions from the database and skips the
 * step when VersionCapabilityTester reports no auto-logon support. Next it takes the single
 * credential item queued for this device under the UpdateAutoLogon key of the shared
 * CredentialWizardModel, splits its domain-qualified user name, and calls EnableAutoLogon. A
 * missing license, a malformed user name or any exception returns false; success and deliberate
 * skips return true.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Models;
using VisuNetCC.Wizards.Credential.Models;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetServiceContracts;
using VisuNetCC.ProfileDialogs.Services;

namespace VisuNetCC.Wizards.General.Steps.Credential
{
    public class UpdateAutoLogonStep : ActionStep
    {
        private readonly CredentialWizardModel credentialWizardModel;
        /// <summary>
        /// Fetched from the IoC container at the start of every OnExecute call rather than in the
        /// constructor.
        /// </summary>
        private VisuNetCC.ProfileDialogs.Services.LicenseChecker licenseChecker;

        public override Action<string> MessageCallback { get; set; }

        public override string Title { get; } = Properties.Strings.UpdateAutoLogonStep_UpdateAutoLogon;

        public UpdateAutoLogonStep(CredentialWizardModel credentialWizardModel)
        {
            this.credentialWizardModel = credentialWizardModel;
        }

        /// <summary>
        /// Returns true on success or skip and false on failure. The license is checked before any
        /// database access, so an unlicensed device fails without its versions being read.
        /// </summary>
        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            try
            {
                licenseChecker = IoC.Instance.Get<VisuNetCC.ProfileDialogs.Services.LicenseChecker>();
                MessageCallback(Properties.Strings.UpdateAutoLogonStep_OnExecute_UpdateAutoLogon);

                if (!licenseChecker.RmHasCCLicense(deviceId))
                {
                    Log.Warn(this, $"{Properties.Strings.UpdateAutoLogonStep_OnExecute_InvalidLicense} {deviceId}");
                    MessageCallback(Properties.Strings.UpdateAutoLogonStep_OnExecute_InvalidLicense);
                    return false;
                }

                IDbProvider dbProvider = IoC.Instance.Get<IDbProvider>();

                string userRetailSoftwareVersion = String.Empty;
                string userCustomerSoftwareVersion = String.Empty;

                using (Db.Db db = dbProvider.GetDb())
                {
                    DeviceModel dev = db.Devices.Include(x => x.OnlineData).First(x => x.Id == deviceId);
                    userRetailSoftwareVersion = dev?.OnlineData?.OnlineData?.ShellVersion;
                    userCustomerSoftwareVersion = dev?.OnlineData?.CurrentServiceVersion;
                }


                VersionCapabilityTester versionCapabilityTester = new VersionCapabilityTester(userCustomerSoftwareVersion, userRetailSoftwareVersion);
                // Unlike a missing license, an unsupported version is reported but returns true,
                // so the wizard treats it as a skip.
                if (!versionCapabilityTester.SupportsAutoLogonInterface())
                {
                    Log.Warn(this, $"{Properties.Strings.UpdateAutoLogonStep_OnExecute_NotSupported} {deviceId}");
                    MessageCallback(Properties.Strings.UpdateAutoLogonStep_OnExecute_NotSupported);
                    return true;
                }

                UserNameCredentialItem credentialItem = GetMatchingCredentialItem(deviceId);

                // Null means either the key is absent or no item is queued for this device, so
                // there is nothing to send and the step passes.
                if (credentialItem == null)
                {
                    Log.Debug(this, "No item selected, skip step.");
                    return true;
                }

                var splitUsername = credentialItem.UserName.Split('\\');
                if (splitUsername.Length != 2)
                {
                    Log.Warn(this, Properties.Strings.UpdateAutoLogonStep_OnExecute_InvalidUserFormat);
                    MessageCallback(Properties.Strings.UpdateAutoLogonStep_OnExecute_InvalidUserFormat);
                    return false;
                }

                // The user part at index 1 is passed first and the domain at index 0 second,
                // followed by the unhashed password from the credential item.
                await channel.EnableAutoLogon(splitUsername[1], splitUsername[0], credentialItem.Password);
                return true;
            }
            catch (Exception x)
            {
                Log.Error(this, "Update Auto Logon failed.", x);
                MessageCallback(string.Format(Properties.Strings.UpdateAutoLogonStep_OnExecute_Exception, x.Message));
                return false;
            }
        }

        /// <summary>
        /// Applies the same selection rules as the screen saver step, but for the UpdateAutoLogon
        /// key and requiring a UserNameCredentialItem. A missing key or no item for the device
        /// gives null. More than one item, or any other item type, throws, and OnExecute turns that
        /// into false.
        /// </summary>
        private UserNameCredentialItem GetMatchingCredentialItem(int deviceId)
        {
            if (!credentialWizardModel.ItemChangesList.ContainsKey(CredentialStorageKeyEnum.UpdateAutoLogon))
            {
                Log.Error(this, "Could not find matching Credential Item. Key is not available.");
                return null;
            }

            var allItems = credentialWizardModel.ItemChangesList[CredentialStorageKeyEnum.UpdateAutoLogon].Where(x => x.DeviceId == deviceId).ToList();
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

            var userNameCredentialItem = allItems.First() as UserNameCredentialItem;
            if (userNameCredentialItem != null)
            {
                return userNameCredentialItem;
            }
            else
            {
                Log.Error(this, $"Could not find matching Credential Item. Wrong item type. {allItems.First().GetType()}");
                throw new CredentialWizardItemNotFoundException("Could not find matching Credential Item. Wrong item type.");
            }
        }
    }
}
