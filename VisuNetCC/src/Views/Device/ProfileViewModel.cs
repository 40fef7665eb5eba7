/*
 * Backs the profile list of one device. It loads that device with its online and offline data from
 * the database, merges the offline profile list into Profiles, and then overlays each profile's
 * run state from the online data. Each command resolves a command object from the IoC container
 * and hands it DeviceId plus the chosen profile. The matching Can methods gate on privileges,
 * connection status, offline data and profile state. Message handlers are registered after the
 * first refresh on navigation and removed on leaving, and device or project changes start a
 * background refresh whose results are applied through the dispatcher.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.WindowsUI.Navigation;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using VisuNetCC.Commands.RMDevice;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Db;
using VisuNetCC.Db.Base;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Messages;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC.Commands;
using VisuNetServiceContracts;

namespace VisuNetCC.Views.Device
{
    /// <summary>
    /// Instances are meant to come from Create, so the DevExpress POCO proxy makes the virtual
    /// properties raise change notifications and turns each [Command] method into a command, with
    /// the Can method of the same name as its can-execute check.
    /// </summary>
    [POCOViewModel]
    public class ProfileViewModel : DbDataAwareViewModelBase
    {
        /// <summary>
        /// All services are resolved once in the constructor and kept for the life of the view
        /// model.
        /// </summary>
        private readonly IMessenger messenger;
        private readonly IDialogService dialogService;
        private readonly IDbProvider dbProvider;
        private readonly RmDeviceServiceLocator rmDeviceServiceLocator;
        private readonly IPrivilegeService privilegeService;
        private readonly IMessageBoxService messageBoxService;
        private readonly IDispatcher dispatcher;

        /// <summary>
        /// intentionally new on the poco viewmodel factory because POCO in in its base class is crappy MS poco
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public static new ProfileViewModel Create(int deviceId)
        {
            // deviceId is forwarded to the constructor of the generated proxy subclass.
            return ViewModelSource<ProfileViewModel>.Create(deviceId);
        }

        /// <summary>
        /// Holds the multi-selection: CopyProfile uses every selected item, while DeleteProfile
        /// uses only the first.
        /// </summary>
        public virtual BindingList<ProfileItem> SelectedProfiles { get; set; } = new BindingList<ProfileItem>();
        /// <summary>
        /// Has no setter, so the same collection instance stays bound; UpdateProfileList edits it
        /// in place.
        /// </summary>
        public virtual BindingList<ProfileItem> Profiles { get; } = new BindingList<ProfileItem>();

        /// <summary>
        /// IoC.Instance must already hold every requested service when this runs.
        /// </summary>
        public ProfileViewModel(int deviceId)
        {
            DeviceId = deviceId;

            messenger = IoC.Instance.Get<IMessenger>();
            dialogService = IoC.Instance.Get<IDialogService>();
            dbProvider = IoC.Instance.Get<IDbProvider>();
            privilegeService = IoC.Instance.Get<IPrivilegeService>();
            rmDeviceServiceLocator = IoC.Instance.Get<RmDeviceServiceLocator>();
            messageBoxService = IoC.Instance.Get<IMessageBoxService>();
            dispatcher = IoC.Instance.Get<IDispatcher>();
        }
        
        /// <summary>
        /// Handlers are registered only after the first refresh has been awaited, so change
        /// messages that arrive during that first load are not handled.
        /// </summary>
        public async Task NavigatedToAsync(NavigationEventArgs e)
        {
            await RefreshDataAsync();
            RegisterMessages();
        }

        public void NavigatingFrom(NavigatingEventArgs e)
        {
            // Stops background refreshes while the view is not shown.
            UnregisterMessages();
        }

        public virtual int DeviceId { get; set; }
        public virtual ProfileItem SelectedProfile { get; set; }
        public virtual ConnectionStatus Status { get; set; }
        /// <summary>
        /// True when the offline data has a last synchronization time; EditProfile requires it.
        /// </summary>
        public virtual bool HasOfflineData { get; set; }

        [Command]
        public void PasteProfile()
        {
            var command = IoC.Instance.Get<PasteProfileCommand>();
            command.Execute(DeviceId);
        }

        /// <summary>
        /// Any exception from the clipboard query or the privilege check makes the command
        /// unavailable instead of propagating.
        /// </summary>
        public bool CanPasteProfile()
        {
            try
            {
                var hasDataInClipboard =
                    Clipboard.ContainsData("VISUNET_CC_PROFILE_CLIPBOARD_FORMAT");
                var hasPrivilege = privilegeService.HasPrivilege(Privilege.Configuration);
                return hasDataInClipboard && hasPrivilege;
            }
            catch
            {
                return false;
            }
        }

        [Command]
        public void CopyProfile()
        {
            var command = IoC.Instance.Get<CopyProfileCommand>();
            // ToList passes a snapshot, so later selection changes do not alter what is copied.
            command.Execute(DeviceId, SelectedProfiles.ToList());
        }

        public bool CanCopyProfile()
        {
            return SelectedProfiles.Count >= 1 && privilegeService.HasPrivilege(Privilege.Configuration);
        }

        [Command]
        public async Task StartProfile(ProfileItem profile)
        {
            var command = IoC.Instance.Get<StartProfileCommand>();
            // Passes the referenced profile's Guid, or null when the profile or its reference is
            // missing.
            await command.Execute(DeviceId, profile?.ReferencedProfile?.Guid);
        }

        /// <summary>
        /// Starting needs a live connection, a state that allows starting, and the profile
        /// administration privilege.
        /// </summary>
        public bool CanStartProfile(ProfileItem profile)
        {
            return profile != null &&
                   profile.ProfileState.CanProfileBeStarted()  &&
                   Status == ConnectionStatus.Online &&
                   privilegeService.HasPrivilege(Privilege.ProfileAdministration);
        }

        [Command]
        public async Task StopProfile(ProfileItem profile)
        {
            var command = IoC.Instance.Get<StopProfileCommand>();
            await command.Execute(DeviceId, profile?.ReferencedProfile?.Guid);
        }

        public bool CanStopProfile(ProfileItem profile)
        {
            return profile != null && profile.ProfileState.CanProfileBeStopped() && 
                Status == ConnectionStatus.Online && 
                privilegeService.HasPrivilege(Privilege.ProfileAdministration);
        }

        [Command]
        public void EditProfile(ProfileItem profile)
        {
            var command = IoC.Instance.Get<EditProfileCommand>();
            command.Execute(DeviceId, profile);
        }

        /// <summary>
        /// Editing works on offline data, so it needs synchronized offline data but no online
        /// connection.
        /// </summary>
        public bool CanEditProfile(ProfileItem profile)
        {
            return profile != null &&
                HasOfflineData &&
                privilegeService.HasPrivilege(Privilege.Configuration);
        }

        [Command]
        public void AddProfile()
        {
            var command = IoC.Instance.Get<AddProfileCommand>();
            command.Execute(DeviceId);
        }

        public bool CanAddProfile() => privilegeService.HasPrivilege(Privilege.Configuration);

        [Command]
        public void DeleteProfile()
        {
            // With several profiles selected, only the first one is deleted.
            if (SelectedProfiles.Count <= 0) { return; }
            var profile = SelectedProfiles.First();
            
            var command = IoC.Instance.Get<DeleteProfileCommand>();
            command.Execute(DeviceId, profile?.ReferencedProfile?.Guid);
        }

        public bool CanDeleteProfile() => SelectedProfiles.Count > 0 &&
            privilegeService.HasPrivilege(Privilege.Configuration);


        [Command]
        public void EditAutoConnectInformation(ProfileItem profile)
        {
            var command = IoC.Instance.Get<OpenEditAutoConnectDialogCommand>();
            command.Execute(DeviceId, profile);
        }

        public bool CanEditAutoConnectInformation(ProfileItem profile) => privilegeService.HasPrivilege(Privilege.Configuration);

        /// <summary>
        /// Loads the states of the profiles from online data.
        /// </summary>
        /// <param name="onlineData">The online data.</param>
        private void LoadProfileStatesFromOnlineData(DeviceOnlineModel onlineData)
        {
            // Example: for Profiles A, B and C with online states reported for A and B, A and B
            // take their reported states and C is set to null. If no states are reported at all,
            // every profile's state is set to null.
            var connectionStates = onlineData?.OnlineData?.ProfileStates;

            if (connectionStates != null)
            {
                foreach (var connectionState in connectionStates)
                {
                    // A profile whose Guid appears in several reported states ends up with the
                    // state listed last.
                    var profile = Profiles.FirstOrDefault(p => p?.ReferencedProfile.Guid == connectionState.Guid);
                    if (profile != null)
                    {
                        profile.ProfileState = connectionState.ProfileState;
                    }
                }

                // Collects the reported Guids in a set, so the cleanup loop below can test each
                // profile quickly.
                var knownConnectionStates = new HashSet<string>(connectionStates.Select(cs => cs.Guid));

                // not existing profile statuses are maybe in a wrong state as year.
                foreach (var profile in Profiles.Where(profile => !knownConnectionStates.Contains(profile.ReferencedProfile.Guid)))
                {
                    profile.ProfileState = null;
                }
            }
            else
            {
                foreach (var profile in Profiles)
                {
                    if (profile != null)
                    {
                        profile.ProfileState = null;
                    }
                }
            }
            // Tells bindings that Profiles changed, because setting item states does not change
            // the collection itself.
            RaisePropertyChanged(nameof(Profiles));
        }

        /// <summary>
        /// Updates the profile list.
        /// </summary>
        /// <param name="updatedProfiles">The updated profiles.</param>
        private void UpdateProfileList(ProfileInformation[] updatedProfiles)
        {
            // A missing offline profile list empties the view entirely.
            if (updatedProfiles == null)
            {
                Profiles.Clear();
                return;
            }

            // add new profiles
            foreach (var currentProfile in updatedProfiles)
            {
                // Matches by Guid and updates the existing item in place, so bound items keep
                // their identity. Example: Profiles [A, B] updated with [B, C] becomes [A, B, C]
                // here and [B, C] after the removal pass.
                var enumerable = Profiles.Where(x =>
                    x.ReferencedProfile.Guid == currentProfile.Guid);
                if (enumerable.Any())
                {
                    enumerable.First().Update(currentProfile);
                }
                else
                {
                    Profiles.Add(ProfileItem.Create(currentProfile));
                }
            }

            // remove profiles which don't exist anymore
            var profilesToRemove = new List<ProfileItem>();
            foreach (var currentProfile in Profiles)
            {
                if (updatedProfiles.All(x => x.Guid != currentProfile?.ReferencedProfile?.Guid))
                {
                    profilesToRemove.Add(currentProfile);
                }
            }

            foreach (var profileItem in profilesToRemove)
            {
                Profiles.Remove(profileItem);
            }
        }

        private void ClearData()
        {
            // Resets the connection and offline flags that the Can methods depend on.
            Status = ConnectionStatus.Unknown;
            HasOfflineData = false;
        }

        /// <summary>
        /// Refreshes the data.
        /// </summary>
        public async Task RefreshDataAsync()
        {
            try
            {
                DeviceModel deviceModelFromDb = null;

                // DeviceId is read once into a local, so the query uses one fixed value across the
                // await.
                var deviceId = DeviceId;
                using (var db = this.dbProvider.GetDb())
                {

                    // If no device has this id, FirstAsync throws and the catch below logs it,
                    // leaving all properties unchanged.
                    deviceModelFromDb = await db.Devices.Include(x => x.OnlineData).Include(x => x.OfflineData).FirstAsync(x => x.Id == deviceId);
                  
                }

                // The refresh can run on a pool thread through Task.Run, so property and
                // collection updates are queued to the UI thread. The profile list is rebuilt
                // before states are loaded, because states are matched against the current
                // Profiles.
                dispatcher.BeginInvoke(() =>
                {
                    if (deviceModelFromDb != null)
                    {
                        Status = deviceModelFromDb.Status;
                        HasOfflineData = deviceModelFromDb?.OfflineData?.LastSynchronizationTime != null;
                        UpdateProfileList(deviceModelFromDb?.OfflineData?.OfflineData?.ProfilesInfo);
                        LoadProfileStatesFromOnlineData(deviceModelFromDb?.OnlineData);
                    }
                    else
                    {
                        ClearData();
                    }
                });
               
            }
            catch (Exception e)
            {
                // Only failures before the dispatch are caught here; the queued delegate runs
                // later, outside this try block.
                Log.Error(this, "Could not update online data view.", e);
            }
        }

        /// <summary>
        /// Left empty; refreshing goes through RefreshDataAsync.
        /// </summary>
        public override void RefreshData() { }

        #region Messenger

        /// <summary>
        /// Each registration pairs with an Unregister call using the same handler, so leaving the
        /// view removes exactly these subscriptions.
        /// </summary>
        public override void RegisterMessages()
        {
            messenger?.Register<DbProjectChangedMessage>(this, OnProjectLoadedMessage);
            messenger?.Register<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
            messenger?.Register<CurrentUserChangedMessage>(this, OnCurrentUserChangedMessage);
        }

        public override void UnregisterMessages()
        {
            messenger?.Unregister<DbProjectChangedMessage>(this, OnProjectLoadedMessage);
            messenger?.Unregister<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
            messenger?.Unregister<CurrentUserChangedMessage>(this, OnCurrentUserChangedMessage);
        }

        private void OnDeviceChangedMessage(DbDeviceChangedMessage obj)
        {
            // Only online data changes for this device trigger a refresh; other change types and
            // other devices are ignored.
            if (obj.DeviceId == DeviceId && obj.DeviceChangeType == DeviceChangeType.OnlineDataChanged)
            {
                Task.Run(RefreshDataAsync);
            }
        }

        private void OnProjectLoadedMessage(DbProjectChangedMessage obj)
        {
            // Any project change refreshes, because the device row may have been reloaded or
            // removed.
            Task.Run(RefreshDataAsync);
        }

        private void OnCurrentUserChangedMessage(CurrentUserChangedMessage obj)
        {
            // The Can methods ask privilegeService, whose answers can depend on the current user,
            // so every property is announced as changed for bindings to read again.
            RaisePropertiesChanged();
        }

        #endregion
    }
}
