/*
 * Reads the profile credential changes the wizard recorded for one device, finds each one among
 * the profiles in that device's offline data, and saves the new password through that profile's
 * edit view model. OnExecute drives the step. It asks GetMatchingCredentialItems for the device's
 * items and treats a null result as nothing to do. Otherwise it loads the device with its offline
 * data and walks the items in order. The shared state is the wizard model passed to the
 * constructor, whose ItemChangesList is keyed by storage kind. Any exception, including one thrown
 * by the lookup helper, ends the step with false and a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.DataTypes;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.ProfileDialogs;
using VisuNetCC.ProfileDialogs.Common;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC.Wizards.Credential.Models;
using VisuNetRMShell4ServiceClient.Interfaces;
using INotificationService = DevExpress.Mvvm.INotificationService;

namespace VisuNetCC.Wizards.General.Steps.Credential
{
    public class UpdateProfileCredentialsStep : ActionStep
    {
        /// <summary>
        /// Source of the pending changes; only its UpdateProfileCredentials entry is read here.
        /// </summary>
        private readonly CredentialWizardModel credentialWizardModel;

        #region Overrides of ActionStep

        public override Action<string> MessageCallback { get; set; }

        public override string Title { get; } = Properties.Strings.UpdateProfileCredentialsStep_UpdateProfileCredentials;

        #endregion Overrides of ActionStep

        #region Constructors

        public UpdateProfileCredentialsStep(CredentialWizardModel credentialWizardModel)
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

                MessageCallback(Properties.Strings.UpdateProfileCredentialsStep_OnExecute_UpdateProfileCredentials);

                var items = GetMatchingCredentialItems(deviceId);

                // A null result means the key is missing or no item belongs to this device, so the
                // step counts as done rather than failed.
                if (items == null)
                {
                    Log.Debug(this, "No item selected, skip step.", null);
                    return true;
                }

                DeviceModel device = null;

                // The context is disposed right after loading, so the device and its offline data
                // are read outside it. Saving goes through the profile view model, not through
                // this context.
                using (Db.Db db = dbProvider.GetDb())
                {
                    device = await db.Devices.Include(x => x.OfflineData).FirstAsync(x => x.Id == deviceId);
                }

                foreach (var currentProfileCredItem in items)
                {
                    // string.Equals here is ordinal and case-sensitive, so a Guid that differs
                    // only in letter case does not match. When several profiles share the Guid,
                    // only the first one is used.
                    var profilesInformationsFound = device
                        .OfflineData
                        .OfflineData
                        .ProfilesInfo
                        .Where(x => string.Equals(x.Guid, currentProfileCredItem.ProfileUuid)).ToList();

                    if (profilesInformationsFound.Any())
                    {
                        ProfileItem profileItem = ProfileItem.Create(profilesInformationsFound.First());
                        var profileInfo = ProfileEditDialogInfoFactory.GetDialogTypeAndViewModelForProfileItem(
                            profileItem);
                        var editViewModelForProfile = profileInfo.CreateViewModel(profileItem, deviceId);

                        // Only view models that expose a settable user password can take the new
                        // value. Other view models are logged and skipped, and the loop carries on
                        // with the next item.
                        if (editViewModelForProfile is IProfilePasswordChangeable changeablePassword)
                        {
                            changeablePassword.UserPassword = currentProfileCredItem.Password;
                            editViewModelForProfile.Save();
                        }
                        else
                        {
                            Log.Warn(this, "Profile does not have the IProfilePasswordChangeable interface, but it should have it.", null);
                        }
                    }
                    else
                    {
                        Log.Error(this, string.Format(Properties.Strings.UpdateProfileCredentialsStep_OnExecute_NoMatchingProfile, currentProfileCredItem.ProfileName), null);
                        MessageCallback(string.Format(Properties.Strings.UpdateProfileCredentialsStep_OnExecute_NoMatchingProfile, currentProfileCredItem.ProfileName));
                        // Stops at the first unmatched profile, and items earlier in the list stay
                        // saved. For example, with three items where the second has no profile,
                        // the first is saved and the third is never tried.
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(this, Properties.Strings.UpdateProfileCredentialsStep_OnExecute_Exception, ex);
                MessageCallback(string.Format(Properties.Strings.UpdateProfileCredentialsStep_OnExecute_Exception, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Filters the UpdateProfileCredentials entries to those with this device id. It returns
        /// null when the key is missing or nothing matches. It throws
        /// CredentialWizardItemNotFoundException when the first match is not a
        /// ProfileCredentialItem, and OnExecute's catch turns that into false.
        /// </summary>
        private List<CredentialItems.ProfileCredentialItem> GetMatchingCredentialItems(int deviceId)
        {
            if (!credentialWizardModel.ItemChangesList.ContainsKey(CredentialStorageKeyEnum.UpdateProfileCredentials))
            {
                Log.Error(this, "Could not find matching Credential Item. Key is not available.", null);
                return null;
            }

            var all = credentialWizardModel.ItemChangesList[CredentialStorageKeyEnum.UpdateProfileCredentials].Where(x => x.DeviceId == deviceId).ToList();

            if (all.Count <= 0)
            {
                Log.Error(this, "No item was found. Maybe no password was set?", null);
                return null;
            }

            // Only the first element's type is tested. Cast then converts the rest and throws
            // InvalidCastException for any element of another type, which OnExecute also reports
            // as failure.
            if (all.First() is CredentialItems.ProfileCredentialItem)
            {
                return all.Cast<CredentialItems.ProfileCredentialItem>().ToList();
            }

            Log.Error(this, $"Could not find matching Credential Item. Wrong item type. {all.First().GetType()}", null);
            throw new CredentialWizardItemNotFoundException("Could not find matching Credential Item. Wrong item type.");
        }

        #endregion Overrides of ExecuteStep
    }
}
