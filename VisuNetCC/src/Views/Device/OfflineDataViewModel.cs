/*
 * Shows the stored offline data of one device, read from the local database, and keeps it current
 * while the view is shown. Navigation to the view loads the data and then subscribes to messenger
 * messages, and navigation away unsubscribes. Project and device change messages run
 * RefreshDataAsync on a worker thread, which queues the property updates on the dispatcher. The
 * edit-system-settings command is enabled only once a synchronization time is known, and its state
 * is re-queried after each load or clear.
 */
namespace VisuNetCC.Views.Device
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.DataAnnotations;
    using DevExpress.Mvvm.POCO;
    using DevExpress.Xpf.WindowsUI.Navigation;
    using Microsoft.EntityFrameworkCore;
    using VisuNetCC.CommunicationServices;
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
    using VisuNetServiceContracts;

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

        /// <summary>
        /// Instances should come from here: ViewModelSource creates the POCO subclass that
        /// overrides the virtual properties to raise change notifications, which a plain new
        /// instance would not do.
        /// </summary>
        public static OfflineDataViewModel Create(int deviceId) => ViewModelSource.Create(() => new OfflineDataViewModel(deviceId));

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

            // The command gets the method, not a value, so it can ask again whenever
            // RaiseCanExecuteChanged is called.
            this.editSystemSettingsCommand = new EditSystemSettingsCommand(this.DeviceId, this.CanEditSystemSettings);
        }

        /// <summary>
        /// Registering only after the awaited load means no message handler runs while this first
        /// load is in progress.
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

        private readonly EditSystemSettingsCommand editSystemSettingsCommand;
        public virtual EditSystemSettingsCommand EditSystemSettingsCommand => this.editSystemSettingsCommand;

        /// <summary>
        /// Null until a load finds an offline payload, so the command stays disabled for a device
        /// whose stored record has none.
        /// </summary>
        private bool CanEditSystemSettings()
        {
            return this.LastSynchronizationTime != null;
        }

        private void ClearData()
        {
            this.LastSynchronizationTime = null;
            this.LastShellVersion = null;
            this.LastServiceVersion = null;
            this.ComputerName = null;
            // An empty array rather than null keeps bindings to the key list showing an empty
            // list.
            this.LicenseKeys = new string[0];
            this.DesktopSharingEnabled = false;

            // Property setters do not re-query the command, so this call is what disables it after
            // the time is cleared.
            this.EditSystemSettingsCommand.RaiseCanExecuteChanged();
        }

        public async Task RefreshDataAsync()
        {
            try
            {
                DeviceModel deviceModelFromDb = null;
                // Copied to a local before the query so the expression captures a plain value
                // instead of the view model.
                var deviceId = this.DeviceId;
                using (var db = this.dbProvider.GetDb())
                {
                    // FirstAsync throws when no device has this id; the catch below logs it and
                    // the previously shown values stay.
                    deviceModelFromDb = await db.Devices
                        .Include(x => x.OfflineData)
                        .Include(x => x.OnlineData)
                        .FirstAsync(x => x.Id == deviceId);
                }

                // The context is already disposed here, so the lambda works only on the loaded
                // entity. BeginInvoke queues the updates on the UI thread because this method also
                // runs from Task.Run. Exceptions inside the lambda occur later, on the dispatcher
                // and outside this try.
                this.dispatcher.BeginInvoke(() =>
                {
                    // A missing offline payload clears every field, including the synchronization
                    // time, which disables the command.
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
            catch (Exception ex)
            {
                Log.Error(this, "Could not update offline data view.", ex);
            }
        }

        public override void RefreshData()
        {
        }

        public override void RegisterMessages()
        {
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
            // Reloads only for changes of this device's stored data. Other change types and other devices
            // are ignored.
            if (obj.DeviceId == this.DeviceId && obj.DeviceChangeType == DeviceChangeType.Changed)
            {
                // Fire and forget: RefreshDataAsync catches its own database errors and marshals
                // the UI update through the dispatcher.
                Task.Run(this.RefreshDataAsync);
            }
        }

        private void OnProjectLoadedMessage(DbProjectChangedMessage obj)
        {
            // Any project change reloads, since the device row may now hold different data or be
            // gone; a missing device ends in the logged exception.
            Task.Run(this.RefreshDataAsync);
        }

        private void OnCurrentUserChangedMessage(CurrentUserChangedMessage obj)
        {
            // Raises change notification for all properties so bindings that depend on the current
            // user re-evaluate without a database reload.
            this.RaisePropertiesChanged();
        }
    }
}
