/*
 * Writes a new desktop-sharing password for one device into its stored offline data, as one action
 * step of a wizard. OnExecute first reads the device's online data to build a
 * VersionCapabilityTester. If those versions don't support the setting, the step reports that and
 * still returns true. Otherwise GetMatchingCredentialItem picks the one CredentialItem queued for
 * this device in the shared CredentialWizardModel. The password goes through AesEncryption, is
 * Base64-encoded and saved into OfflineData, and a DbDeviceChangedMessage is sent. Any exception,
 * including one thrown by the item lookup, ends the step with false.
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
using VisuNetCC4.Shared.Helper;
using VisuNetRMShell4ServiceClient.Interfaces;

namespace VisuNetCC.Wizards.General.Steps.Credential
{
    public class ChangeDesktopSharingStep : ActionStep
    {
        /// <summary>
        /// Wizard state shared with other steps; its ItemChangesList holds pending credential
        /// changes keyed by CredentialStorageKeyEnum, and this step reads only the
        /// ChangeDesktopSharing entries.
        /// </summary>
        private readonly CredentialWizardModel credentialWizardModel;
        public override Action<string> MessageCallback { get; set; }
        public override string Title { get; } = Strings.ChangeDesktopSharingStep_ChangeDesktopSharingPassword;

        public ChangeDesktopSharingStep(CredentialWizardModel credentialWizardModel)
        {
            this.credentialWizardModel = credentialWizardModel;
        }

        /// <summary>
        /// Returns true when the password was saved or the step was skipped (unsupported versions,
        /// or no item for this device), and false when offline data is missing or anything throws.
        /// The channel and context arguments are not used; the change is written only to the local
        /// database.
        /// </summary>
        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            try
            {
                MessageCallback.Invoke(Strings.ChangeDesktopSharingStep_OnExecute_ChangeDesktopSharingPassword);
                var dbProvider = IoC.Instance.Get<IDbProvider>();
                var messenger = IoC.Instance.Get<IMessenger>();
                var oldShellVersion = string.Empty;
                var oldCsVersion = string.Empty;
                // First throws when no device has this id; that exception lands in the catch below
                // and the step returns false. If the device has no online data, the
                // null-conditional reads leave the versions null.
                using (var db = dbProvider.GetDb())
                {
                    var device = db.Devices
                        .Include(x => x.OnlineData)
                        .First(x => x.Id == deviceId);
                    oldShellVersion = device?.OnlineData?.OnlineData?.ShellVersion;
                    oldCsVersion = device?.OnlineData?.CurrentServiceVersion;
                }
                // The capability check runs before the credential lookup, so on an unsupported
                // device the queued item is never read and the step still counts as passed.
                var tester = new VersionCapabilityTester(oldCsVersion, oldShellVersion);
                if (!tester.SupportDesktopSharingPasswordSetting())
                {
                    Log.Warn(this, $"{Strings.ChangeDesktopSharingStep_OnExecute_NotSupported} {deviceId}");
                    MessageCallback.Invoke(Strings.ChangeDesktopSharingStep_OnExecute_NotSupported);
                    return true;
                }

                //Change Credential
                var credentialItem = GetMatchingCredentialItem(deviceId);

                // Null covers both a missing ChangeDesktopSharing key and no item for this device;
                // either way the step is skipped as a success.
                if (credentialItem == null)
                {
                    Log.Debug(this, "No item selected, skip step.");
                    return true;
                }
                // The value stored is the Base64 text of the bytes returned by
                // AesEncryption.EncryptStringToBytes, not the plain password.
                var encryptedPassword = System.Convert.ToBase64String(AesEncryption.EncryptStringToBytes(credentialItem.Password));
                // The device is loaded again with OfflineData included, because the first query
                // only included OnlineData.
                using (var db = dbProvider.GetDb())
                {
                    var device = db.Devices
                        .Include(x => x.OfflineData)
                        .First(x => x.Id == deviceId);

                    // Without an offline-data record there is nowhere to store the value, so this
                    // is the one path that fails the step without an exception.
                    if (device?.OfflineData?.OfflineData == null)
                    {
                        Log.Error(this, Strings.ChangeDesktopSharingStep_OnExecute_NoOfflineData);
                        MessageCallback.Invoke(Strings.ChangeDesktopSharingStep_OnExecute_NoOfflineData);
                        return false;
                    }
                    device.OfflineData.OfflineData.DesktopSharingPassword = encryptedPassword;
                    db.OfflineData.Update(device.OfflineData);
                    await db.SaveChangesAsync().ConfigureAwait(false);
                }

                // Sent only after the save completes, so listeners are told about the device only
                // when the database actually changed.
                messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(this, Strings.ChangeDesktopSharingStep_OnExecute_Exception, ex);
                MessageCallback.Invoke(string.Format(Strings.ChangeDesktopSharingStep_OnExecute_Exception, ex.Message));
                return false;
            }

        }

        /// <summary>
        /// Returns null when nothing is queued for this device, and throws
        /// CredentialWizardItemNotFoundException when the entry is ambiguous or of the wrong type.
        /// For example, two items with DeviceId 5 make deviceId 5 throw with count 2. One item for
        /// device 5 and none for device 7 returns that item for 5 and null for 7.
        /// </summary>
        private CredentialItem GetMatchingCredentialItem(int deviceId)
        {
            if (!credentialWizardModel.ItemChangesList.ContainsKey(CredentialStorageKeyEnum.ChangeDesktopSharing))
            {
                Log.Error(this, "Could not find matching Credential Item. Key is not available.");
                return null;
            }

            // ToList runs the filter once, so the count, emptiness and first-item checks below all
            // see the same items.
            var credentialItems = credentialWizardModel.ItemChangesList[CredentialStorageKeyEnum.ChangeDesktopSharing].Where(x => x.DeviceId == deviceId).ToList();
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
            // Only a CredentialItem carries the Password that OnExecute uses, so any other element
            // type throws instead.
            if (credentialItems.First() is CredentialItem credentialItem)
            {
                return credentialItem;
            }
            Log.Error(this, $"Could not find matching Credential Item. Wrong item type. {credentialItems.First().GetType()}");
            throw new CredentialWizardItemNotFoundException("Could not find matching Credential Item. Wrong item type.");
        }
    }
}
