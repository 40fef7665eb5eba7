/*
 * Wizard action step that writes new passwords into the profiles kept in a device's offline data.
 * OnExecute gets the device's ProfileCredentialItem entries from the shared CredentialWizardModel
 * through GetMatchingCredentialItems. It then loads the device with its offline data and, for each
 * entry, finds the profile whose Guid equals the entry's ProfileUuid. It sets the password on that
 * profile's edit-dialog view model and calls Save. No entries means success without changes, while
 * a missing profile or any exception reports a message through MessageCallback and returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.ProfileDialogs;
using VisuNetCC.Wizards.Credential.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetRMShell4ServiceClient.Interfaces;
using System.ServiceModel;
using VisuNetCC.ProfileDialogs.Common;

namespace VisuNetCC.Wizards.General.Steps.Credential
{
    public class UpdateProfileCredentialsStep : ActionStep
    {
        public override Action<string> MessageCallback { get; set; }
        public override string Title { get; } = Properties.Strings.UpdateProfileCredentialsStep_UpdateProfileCredentials;

        /// <summary>
        /// Shared wizard state whose ItemChangesList holds, per storage key, the credential items
        /// entered for the devices.
        /// </summary>
        private readonly CredentialWizardModel credentialWizardModel;

        public UpdateProfileCredentialsStep(CredentialWizardModel credentialWizardModel)
        {
            this.credentialWizardModel = credentialWizardModel;
        }

        /// <summary>
        /// Returns true when every entry was applied or there was nothing to do for this device,
        /// and false when a profile is missing or an exception occurs.
        /// </summary>
        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            try
            {
                var dbProvider = IoC.Instance.Get<IDbProvider>();
                var messenger = IoC.Instance.Get<IMessenger>();

                MessageCallback.Invoke(Properties.Strings.UpdateProfileCredentialsStep_OnExecute_UpdateProfileCredentials);

                var items = GetMatchingCredentialItems(deviceId);
                // A null result means there are no usable entries for this device, and it is
                // treated as success rather than failure.
                if (items == null)
                {
                    Log.Debug(this, "No item selected, skip step.");
                    return true;
                }

                DeviceModel deviceModel = null;
                using (Db.Db db = dbProvider.GetDb())
                {
                    // OfflineData is loaded eagerly because the context is disposed at the end of
                    // this block and the loop reads it afterwards. FirstAsync throws for an
                    // unknown device id, which the catch turns into false.
                    deviceModel = await db.Devices.Include(x => x.OfflineData).FirstAsync(x => x.Id == deviceId);
                }

                foreach (var currentProfileCredItem in items)
                {
                    // string.Equals compares the Guid strings ordinally and case-sensitively, and
                    // only the first match is used below.
                    var matchingProfiles = deviceModel.OfflineData.OfflineData.ProfilesInfo
                        .Where(x => string.Equals(x.Guid, currentProfileCredItem.ProfileUuid)).ToList();

                    if (matchingProfiles.Any())
                    {
                        var profileItem = ProfileItem.Create(matchingProfiles.First());
                        var currentProfileEditDialogInfo = ProfileEditDialogInfoFactory.GetDialogTypeAndViewModelForProfileItem(profileItem);
                        // The factory picks the dialog view model for this profile's type, bound
                        // to the device id, and the password is applied through that view model's
                        // Save.
                        var currentViewModel = currentProfileEditDialogInfo.CreateViewModel(profileItem, deviceId);

                        if (currentViewModel is IProfilePasswordChangeable passwordChangable)
                        {
                            passwordChangable.UserPassword = currentProfileCredItem.Password;
                            currentViewModel.Save();
                        }
                        else
                        {
                            // A view model that cannot take a password is only logged, and the
                            // loop goes on with the next entry.
                            Log.Warn(this,"Profile does not have the IProfilePasswordChangeable interface, but it should have it.");
                        }

                    }
                    else
                    {
                        // One missing profile stops the loop with false, but profiles already
                        // saved for earlier entries stay saved.
                        Log.Error(this, string.Format(Properties.Strings.UpdateProfileCredentialsStep_OnExecute_NoMatchingProfile, currentProfileCredItem.ProfileName));
                        MessageCallback.Invoke(string.Format(Properties.Strings.UpdateProfileCredentialsStep_OnExecute_NoMatchingProfile, currentProfileCredItem.ProfileName));
                        return false;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // Exceptions thrown by GetMatchingCredentialItems, such as the wrong-type
                // exception, also land here and end the step with false.
                Log.Error(this, Properties.Strings.UpdateProfileCredentialsStep_OnExecute_Exception, e);
                MessageCallback.Invoke(string.Format(Properties.Strings.UpdateProfileCredentialsStep_OnExecute_Exception, e.Message));
                return false;
            }
        }

        /// <summary>
        /// Returns the device's profile entries. It returns null when the storage key is absent or
        /// the device has no entries, and throws when the entries are of another type.
        /// </summary>
        private List<ProfileCredentialItem> GetMatchingCredentialItems(int deviceId)
        {
            if (!credentialWizardModel.ItemChangesList.ContainsKey(
                CredentialStorageKeyEnum.UpdateProfileCredentials))
            {
                Log.Error(this, "Could not find matching Credential Item. Key is not available.");
                return null;
            }

            // Entries of other devices are filtered out. For example, entries with device ids 1,
            // 2, 1 give two items for device 1.
            var matchingCredentialItems = credentialWizardModel.ItemChangesList[
                CredentialStorageKeyEnum.UpdateProfileCredentials].Where(x => x.DeviceId == deviceId).ToList();

            if (matchingCredentialItems.Count <= 0)
            {
                Log.Error(this, "No item was found. Maybe no password was set?");
                return null;
            }

            // Only the first entry's type is tested. Cast then converts every entry and throws
            // InvalidCastException for any entry of another type.
            if (matchingCredentialItems.First() is ProfileCredentialItem)
            {
                return matchingCredentialItems.Cast<ProfileCredentialItem>().ToList();
            }
            Log.Error(this, $"Could not find matching Credential Item. Wrong item type. {matchingCredentialItems.First().GetType()}");
            throw new CredentialWizardItemNotFoundException("Could not find matching Credential Item. Wrong item type.");

        }
    }
}
