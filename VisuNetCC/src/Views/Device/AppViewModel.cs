/*
 * Shows the apps stored in one device's offline data and decides whether the edit, add and delete
 * commands may run, based on privilege, offline data and device version capability. On navigation,
 * RefreshDataAsync loads the device with its online and offline data, then on the dispatcher sets
 * status, the offline flag and a capability tester, and merges the stored apps into Apps.
 * Messenger handlers are registered after that first refresh and unregistered when navigating
 * away. Device and project change messages start a background refresh, while a user change only
 * raises property notifications so command states are evaluated again.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.WindowsUI.Navigation;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using VisuNetCC.Commands.RMDevice;
using VisuNetCC.Db;
using VisuNetCC.Db.Base;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Messages;
using VisuNetCC.Models;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetServiceContracts;

namespace VisuNetCC.Views.Device
{
    [POCOViewModel]
    public class AppViewModel : DbDataAwareViewModelBase
    {
        private readonly IMessenger messenger;
        private readonly IDbProvider dbProvider;
        private readonly IPrivilegeService privilegeService;
        private readonly IDispatcher dispatcher;
        /// <summary>
        /// Null until the first refresh finishes; every Can method treats a null tester as not
        /// supporting the app list, so all commands stay disabled until then.
        /// </summary>
        private VersionCapabilityTester offlineCapabilityTester;

        /// <summary>
        /// ViewModelSource builds the DevExpress POCO proxy, which adds change notification to the
        /// virtual properties and generates commands from the Command methods.
        /// </summary>
        public static AppViewModel Create(int deviceId)
        {
            return ViewModelSource.Create(() => new AppViewModel(deviceId));
        }

        public virtual ObservableCollection<AppItem> SelectedApps { get; set; } = new ObservableCollection<AppItem>();
        /// <summary>
        /// Get-only, so this one collection is kept and changed in place by UpdateAppList, and
        /// bindings to it stay attached.
        /// </summary>
        public virtual ObservableCollection<AppItem> Apps { get; } = new ObservableCollection<AppItem>();

        public AppViewModel(int deviceId)
        {
            this.DeviceId = deviceId;

            messenger = IoC.Instance.Get<IMessenger>();
            dbProvider = IoC.Instance.Get<IDbProvider>();
            privilegeService = IoC.Instance.Get<IPrivilegeService>();
            dispatcher = IoC.Instance.Get<IDispatcher>();
        }

        /// <summary>
        /// Handlers are registered only after the initial load has completed.
        /// </summary>
        public async Task NavigatedToAsync(NavigationEventArgs e)
        {
            await RefreshDataAsync();
            this.RegisterMessages();
        }

        public void NavigatingFrom(NavigatingEventArgs e)
        {
            this.UnregisterMessages();
        }

        // Properties

        public virtual int DeviceId { get; set; }
        public virtual AppItem SelectedApp { get; set; }
        public virtual ConnectionStatus Status { get; set; }
        public virtual bool HasOfflineData { get; set; }

        // Commands

        [Command]
        public void EditApp(AppItem app)
        {
            IoC.Instance.Get<EditAppCommand>().Execute(this.DeviceId, app);
        }

        public bool CanEditApp(AppItem app)
        {
            // Editing also needs synchronized offline data, which adding and deleting do not
            // check.
            return (app != null
                && this.HasOfflineData
                && this.privilegeService.HasPrivilege(Privilege.RMAppDevice)
                && app.CanBeEdited
                && (this.offlineCapabilityTester?.SupportsAppList() ?? false));
        }

        [Command]
        public void AddApp()
        {
            IoC.Instance.Get<AddAppCommand>().Execute(this.DeviceId);
        }

        public bool CanAddApp()
        {
            return (this.privilegeService.HasPrivilege(Privilege.RMAppDevice))
                && (this.offlineCapabilityTester?.SupportsAppList() ?? false);
        }

        [Command]
        public void DeleteApp(AppItem app)
        {
            if (app != null)
            {
                // Passes null when the item has no referenced app.
                IoC.Instance.Get<DeleteAppCommand>().Execute(this.DeviceId, app.ReferencedApp?.Guid);
            }
        }

        public bool CanDeleteApp(AppItem app)
        {
            return ((app != null)
                && this.privilegeService.HasPrivilege(Privilege.RMAppDevice)
                && app.CanBeDeleted
                && (this.offlineCapabilityTester?.SupportsAppList() ?? false));
        }

        // Methods

        protected void UpdateAppList(AppInformation[] updatedApps)
        {
            // A null array means no apps, so the list is emptied.
            if (updatedApps == null)
            {
                Apps.Clear();
                return;
            }

            foreach (AppInformation currentApp in updatedApps)
            {
                // Entries without an assembly version are neither added nor updated, but their
                // Guid still counts in the removal pass below, so an existing item with that Guid
                // stays as it was.
                if (string.IsNullOrEmpty(currentApp.AssemblyVersion))
                {
                    continue;
                }

                // Matching is by Guid; only the first match is updated in place.
                IEnumerable<AppItem> appsToUpdate = Apps.Where(x => x.ReferencedApp.Guid == currentApp.Guid);

                if (appsToUpdate.Any())
                {
                    appsToUpdate.First().Update(currentApp);
                }
                else
                {
                    Apps.Add(AppItem.Create(currentApp));
                }
            }

            // Delete Old Values

            foreach (AppItem item in Apps
                .Where(currentApp => Array.TrueForAll(updatedApps, x => x.Guid != currentApp?.ReferencedApp?.Guid))
                .ToList())
            {
                // Candidates were copied with ToList, so removing from Apps here does not break
                // the enumeration; for example, with A and B listed and an update holding only A,
                // B is removed.
                Apps.Remove(item);
            }
        }

        private void ClearData()
        {
            this.Status = ConnectionStatus.Unknown;
            this.HasOfflineData = false;
        }

        public async Task RefreshDataAsync()
        {
            try
            {
                DeviceModel deviceModelFromDb = null;
                // Read once into a local, so the query uses that value rather than reading the
                // property.
                int deviceId = this.DeviceId;

                using (var db = this.dbProvider.GetDb())
                {
                    // FirstAsync throws when no device has this id, which ends in the catch below
                    // and is only logged.
                    deviceModelFromDb = await db.Devices
                        .Include(x => x.OnlineData)
                        .Include(x => x.OfflineData)
                        .FirstAsync(x => x.Id == deviceId);
                }

                // The refresh may run on a thread pool thread through Task.Run, so bound
                // properties and the ObservableCollection are changed on the dispatcher.
                this.dispatcher.BeginInvoke(() =>
                {
                    if (deviceModelFromDb != null)
                    {
                        this.Status = deviceModelFromDb.Status;
                        // Offline data counts as present only once a last synchronization time is
                        // stored.
                        this.HasOfflineData = deviceModelFromDb.OfflineData?.LastSynchronizationTime != null;

                        // Rebuilt on every refresh from the last service and shell versions,
                        // either of which may be null.
                        this.offlineCapabilityTester = new VersionCapabilityTester(deviceModelFromDb.OfflineData?.LastServiceVersion, deviceModelFromDb.OfflineData?.LastShellVersion);

                        this.UpdateAppList(deviceModelFromDb.OfflineData?.OfflineData?.AppsInformation?.ToArray());
                    }
                    else
                    {
                        this.ClearData();
                    }
                });
            }
            catch (Exception error)
            {
                // On failure the view keeps its previous state.
                Log.Error(this, "Could not update online data view.", error);
            }
        }

        public override void RefreshData()
        {
        }

        public override void RegisterMessages()
        {
            // These registrations must match the Unregister calls exactly, using the same
            // handlers, or a handler remains subscribed.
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
            // Only online data changes of this view's own device cause a reload.
            if (obj.DeviceId == this.DeviceId && obj.DeviceChangeType == DeviceChangeType.OnlineDataChanged)
            {
                // Started and not awaited; RefreshDataAsync catches and logs its own errors.
                _ = Task.Run(this.RefreshDataAsync);
            }
        }

        private void OnProjectLoadedMessage(DbProjectChangedMessage obj)
        {
            // Any project change reloads the device, whichever device is shown.
            _ = Task.Run(this.RefreshDataAsync);
        }

        private void OnCurrentUserChangedMessage(CurrentUserChangedMessage obj)
        {
            // Privileges may differ for the new user, so the commands' Can methods have to be
            // evaluated again.
            this.RaisePropertiesChanged(); // Refresh button states.
        }
    }
}
