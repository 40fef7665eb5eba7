/*
 * Shows the offline snapshot stored in the database for one device, including computer name, last
 * sync time, versions, license keys and desktop sharing, and enables a system-settings edit
 * command only when a sync time exists. Navigating to the view loads the device row and then
 * subscribes to messenger notifications, and navigating away unsubscribes. Project changes and
 * matching device-change messages rerun the load on a pool thread. Each load copies its values
 * onto the bindable properties through the dispatcher.
 */
namespace VisuNetCC.Views.Device
{
    using System;
    using System.Threading.Tasks;
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.DataAnnotations;
    using DevExpress.Mvvm.POCO;
    using DevExpress.Xpf.WindowsUI.Navigation;
    using VisuNetCC.CommunicationServices;
    using VisuNetCC.Db;
    using VisuNetCC.Db.Base;
    using VisuNetCC.Db.Interfaces;
    using VisuNetCC.Infrastructure;
    using VisuNetCC.Infrastructure.Interfaces;
    using VisuNetCC.Commands.RMDevice;
    using Microsoft.EntityFrameworkCore;
    using VisuNetCC.Db.Messages;
    using VisuNetCC.Db.Models;
    using VisuNetCC.Infrastructure.DataTypes;
    using VisuNetCC.Infrastructure.Messages;

    /// <summary>
    /// Instances must come from ViewModelSource, which subclasses this type so that its virtual
    /// properties raise change notifications.
    /// </summary>
    [POCOViewModel]
    public class OfflineDataViewModel : DbDataAwareViewModelBase
    {
        private readonly IMessenger messenger;
        private readonly IDialogService dialogService;
        private readonly IDbProvider dbProvider;
        private readonly RmDeviceServiceLocator rmDeviceServiceLocator;
        private readonly IPrivilegeService privilegeService;
        private readonly IMessageBoxService messageBoxService;
        private readonly IDispatcher dispatcher;
        private readonly EditSystemSettingsCommand editSystemSettingsCommand;

        /// <summary>
        /// Use this factory instead of the constructor, since only the generated POCO subclass
        /// notifies bindings of property changes.
        /// </summary>
        public static OfflineDataViewModel Create(int deviceId)
        {
            return ViewModelSource.Create(() => new OfflineDataViewModel(deviceId));
        }

        /// <summary>
        /// DeviceId is set before the edit command is built because the command takes it, and the
        /// command keeps CanEditSystemSettings as its can-execute check.
        /// </summary>
        public OfflineDataViewModel(int deviceId)
        {
            this.DeviceId = deviceId;
            this.messenger = IoC.Instance.Get<IMessenger>();
            this.dialogService = IoC.Instance.Get<IDialogService>();
            this.dbProvider = IoC.Instance.Get<IDbProvider>();
            this.privilegeService = IoC.Instance.Get<IPrivilegeService>();
            this.rmDeviceServiceLocator = IoC.Instance.Get<RmDeviceServiceLocator>();
            this.messageBoxService = IoC.Instance.Get<IMessageBoxService>();
            this.dispatcher = IoC.Instance.Get<IDispatcher>();
            this.editSystemSettingsCommand = new EditSystemSettingsCommand(this.DeviceId, this.CanEditSystemSettings);
        }

        /// <summary>
        /// The first load is awaited before subscribing, but its property values still arrive later
        /// through BeginInvoke.
        /// </summary>
        public async Task NavigatedToAsync(NavigationEventArgs e)
        {
            await this.RefreshDataAsync();
            this.RegisterMessages();
        }

        public void NavigatingFrom(NavigatingEventArgs e)
        {
            this.UnregisterMessages();
        }
        public virtual int DeviceId { get; set; }
        public virtual string ComputerName { get; set; }
        public virtual DateTime? LastSynchronizationTime { get; set; }
        public virtual string LastShellVersion { get; set; }
        public virtual string LastServiceVersion { get; set; }
        public virtual string[] LicenseKeys { get; set; }
        public virtual bool DesktopSharingEnabled { get; set; }
        public virtual EditSystemSettingsCommand EditSystemSettingsCommand => this.editSystemSettingsCommand;

        /// <summary>
        /// Editing is allowed only once a synchronization time has been loaded, so every change to
        /// that value is followed by RaiseCanExecuteChanged.
        /// </summary>
        private bool CanEditSystemSettings()
        {
            return this.LastSynchronizationTime.HasValue;
        }

        /// <summary>
        /// LicenseKeys becomes an empty array rather than null, so bindings that enumerate it see
        /// zero items.
        /// </summary>
        private void ClearData()
        {
            this.LastSynchronizationTime = null;
            this.LastShellVersion = null;
            this.LastServiceVersion = null;
            this.ComputerName = null;
            this.LicenseKeys = new string[0];
            this.DesktopSharingEnabled = false;
            this.EditSystemSettingsCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Loads the device with both data sets in one query and disposes the context, then applies
        /// the values on the UI thread, because callers may run this through Task.Run.
        /// </summary>
        public async Task RefreshDataAsync()
        {
            try
            {
                DeviceModel deviceModelFromDb = null;

                // Copied into a local so the query expression captures a plain int rather than the
                // view model property.
                var deviceId = this.DeviceId;
                using (var db = this.dbProvider.GetDb())
                {
                    // FirstAsync throws when no device has this id, and the catch below only logs
                    // it, leaving the displayed values unchanged.
                    deviceModelFromDb = await db.Devices.Include(x => x.OfflineData).Include(x => x.OnlineData).FirstAsync(x => x.Id == deviceId);
                }

                this.dispatcher.BeginInvoke(() =>
                {
                    // If a stored snapshot exists, every field comes from the database record;
                    // otherwise everything is cleared and the edit command becomes disabled.
                    if (deviceModelFromDb.OfflineData.OfflineData != null)
                    {
                        this.LastSynchronizationTime = deviceModelFromDb.OfflineData.LastSynchronizationTime;
                        this.LastShellVersion = deviceModelFromDb.OfflineData.LastShellVersion;
                        this.LastServiceVersion = deviceModelFromDb.OfflineData.LastServiceVersion;
                        this.ComputerName = deviceModelFromDb.OfflineData.OfflineData.ComputerName;
                        this.LicenseKeys = deviceModelFromDb.OfflineData.OfflineData.LicenseKeys;
                        this.DesktopSharingEnabled = deviceModelFromDb.OfflineData.OfflineData.DesktopSharingEnabled;
                        this.EditSystemSettingsCommand.RaiseCanExecuteChanged();
                    }
                    else
                    {
                        this.ClearData();
                    }
                });
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not update offline data view.", e);
            }
        }

        public override void RefreshData()
        {
            // data will be set later and automatically and then need no refresh
        }

        public override void RegisterMessages()
        {
            // Each Register has a matching Unregister with the same handler, and the
            // null-conditional skips both when no messenger was resolved.
            this.messenger?.Register<DbProjectChangedMessage>(this, this.OnProjectLoadedMessage);
            this.messenger?.Register<DbDeviceChangedMessage>(this, this.OnDeviceChangedMessage);
            this.messenger?.Register<CurrentUserChangedMessage>(this, this.OnCurrentUserChangedMessage);
        }

        public override void UnregisterMessages()
        {
            this.messenger?.Unregister<DbProjectChangedMessage>(this, this.OnProjectLoadedMessage);
            this.messenger?.Unregister<DbDeviceChangedMessage>(this, this.OnDeviceChangedMessage);
            this.messenger?.Unregister<CurrentUserChangedMessage>(this, this.OnCurrentUserChangedMessage);
        }

        private void OnDeviceChangedMessage(DbDeviceChangedMessage obj)
        {
            // Only online-data changes for this same device trigger a reload, so other change
            // types and other devices are ignored.
            if (obj.DeviceId == this.DeviceId && obj.DeviceChangeType == DeviceChangeType.OnlineDataChanged)
            {
                // Starts the load on a pool thread without awaiting it; RefreshDataAsync catches
                // and logs its own failures.
                Task.Run(this.RefreshDataAsync);
            }
        }

        private void OnProjectLoadedMessage(DbProjectChangedMessage obj)
        {
            Task.Run(this.RefreshDataAsync);
        }
        
        private void OnCurrentUserChangedMessage(CurrentUserChangedMessage obj)
        {
            // Raises change notifications for the properties so that bindings re-read them for the
            // new user.
            this.RaisePropertiesChanged();
        }
    }
}
