/*
 * Shows a device's connection status, host and port, plus the online snapshot that background
 * services keep in the database: current user, network adapters, serial number, shell and image
 * versions. It offers commands to enter a password, change the host name, open diagnostic tools
 * and show a connection-refused hint. Navigation loads the device row and then subscribes to the
 * messenger, and leaving unsubscribes. Device and project messages reload the row on a pool
 * thread, monitor messages only toggle RefreshInProgress, and every reload applies its values
 * through the dispatcher.
 */
namespace VisuNetCC.Views.Device
{
    using System;
    using System.Threading.Tasks;
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.DataAnnotations;
    using DevExpress.Mvvm.POCO;
    using DevExpress.Xpf.WindowsUI.Navigation;
    using VisuNetCC.Commands;
    using VisuNetCC.CommunicationServices;
    using VisuNetCC.CommunicationServices.Monitoring;
    using VisuNetCC.Db;
    using VisuNetCC.Db.Base;
    using VisuNetCC.Models;
    using VisuNetCC.Db.Interfaces;
    using VisuNetCC.Dialogs;
    using VisuNetCC.Extensions;
    using VisuNetCC.Infrastructure;
    using VisuNetCC.Infrastructure.Interfaces;
    using VisuNetCC.Properties;
    using VisuNetCC.ServiceClient;
    using VisuNetCC.Commands.RMDevice;
    using VisuNetServiceContracts;
    using Microsoft.EntityFrameworkCore;
    using VisuNetCC.Db.Messages;
    using VisuNetCC.Db.Models;
    using VisuNetCC.Infrastructure.DataTypes;
    using VisuNetCC.Infrastructure.Messages;

    /// <summary>
    /// ViewModelSource subclasses this type so that virtual properties notify and each [Command]
    /// method becomes a command, with its matching CanX method, where present, as the can-execute
    /// check.
    /// </summary>
    [POCOViewModel]
    public class OnlineDataViewModel : DbDataAwareViewModelBase
    {
        private readonly IMessenger messenger;
        private readonly IDialogService dialogService;
        private readonly IDbProvider dbProvider;
        private readonly RmDeviceServiceLocator rmDeviceServiceLocator;
        private readonly IPrivilegeService privilegeService;
        private readonly IMessageBoxService messageBoxService;
        private readonly IDispatcher dispatcher;

        /// <summary>
        /// Use this factory rather than the constructor so that the notifying POCO subclass is
        /// created.
        /// </summary>
        public static OnlineDataViewModel Create(int deviceId)
        {
            return ViewModelSource.Create(() => new OnlineDataViewModel(deviceId));
        }

        public OnlineDataViewModel(int deviceId)
        {
            this.DeviceId = deviceId;
            this.messenger = IoC.Instance.Get<IMessenger>();
            this.dialogService = IoC.Instance.Get<IDialogService>();
            this.dbProvider = IoC.Instance.Get<IDbProvider>();
            this.privilegeService = IoC.Instance.Get<IPrivilegeService>();
            this.rmDeviceServiceLocator = IoC.Instance.Get<RmDeviceServiceLocator>();
            this.messageBoxService = IoC.Instance.Get<IMessageBoxService>();
            this.dispatcher = IoC.Instance.Get<IDispatcher>();
        }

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
        /// <summary>
        /// Set only from monitor-refresh messages for this device, never by RefreshDataAsync.
        /// </summary>
        public virtual bool RefreshInProgress { get; set; }

        public virtual bool WriteFilterIsEnabledCurrentSession { get; set; }
        public virtual ConnectionStatus Status { get; set; }
        public virtual string HostName { get; set; }
        public virtual int Port { get; set; }
        public virtual UserEnum CurrentUser { get; set; }
        public virtual NetworkAdapterOnlineData[] NetworkAdaptersOnlineData { get; set; }
        public virtual string RMShellAndImageVersion { get; set; }
        public virtual string SerialNumber { get; set; }

        [Command]
        public async Task EnterPassword()
        {
            await new OpenEnterPasswordDialogCommand(this.dialogService, this.dbProvider).ExecuteAsync(this.DeviceId);
            this.ForceRefresh();
        }

        /// <summary>
        /// The password command is available only while the stored status is IncorrectPassword.
        /// </summary>
        public bool CanEnterPassword()
        {
            return this.Status == ConnectionStatus.IncorrectPassword;
        }

        [Command]
        public void ShowConnectionRefusedHint()
        {
            // Only a Yes answer resets the certificate-warning setting for this device; No does
            // nothing.
            var result = this.messageBoxService.ShowMessage(Strings.ConnectionRefused_Message,
                         Strings.ConnectionRefused_Title, MessageButton.YesNo, MessageIcon.Information);

            if (result == MessageResult.Yes)
            {
                CertificateValidationService.ResetNeverShowCertificateWaring(this.DeviceId);
            }
        }

        [Command]
        public void ChangeHostName()
        {
            // Unlike EnterPassword, no immediate refresh is requested afterwards, but the command
            // does receive the messenger.
            new ChangeHostNameCommand(this.dialogService, this.dbProvider, this.messenger).Execute(this.DeviceId);
        }

        /// <summary>
        /// Enabled only for users holding ManageDevices, and a user change makes the view re-raise
        /// its property notifications.
        /// </summary>
        public bool CanChangeHostName()
        {
            return this.privilegeService.HasPrivilege(Privilege.ManageDevices);
        }

        [Command]
        public void ShowDiagnosticTools()
        {
            // The dialog reuses this view's services and uses the currently shown host and port
            // for its title, so HostName "pc01" with Port 8080 gives "pc01:8080 - Diagnostic
            // Tools".
            var viewModel = ViewModelSource.Create(() => new ShowDiagnosticToolsViewModel(this.DeviceId, this.rmDeviceServiceLocator, this.dbProvider, this.dispatcher));
            this.dialogService.ShowDialog(default(MessageButton), $"{this.HostName}:{this.Port} - Diagnostic Tools", "ShowDiagnosticToolsDialog", viewModel);
        }

        public bool CanShowHistory()
        {
            return true;
        }

        private void ForceRefresh()
        {
            // Sends a request keyed by this device id, and this class does not handle that message
            // itself.
            this.messenger.Send(new RequestImmediateRefreshMessage(this.DeviceId));
        }

        /// <summary>
        /// Full reset: status becomes Unknown, the host name becomes empty, the port becomes 0, and
        /// the device-reported values are cleared as well.
        /// </summary>
        private void ClearData()
        {
            this.WriteFilterIsEnabledCurrentSession = false;
            this.Status = ConnectionStatus.Unknown;
            this.HostName = string.Empty;
            this.Port = 0;
            this.ClearOnlineData();
        }

        /// <summary>
        /// Clears only the device-reported values, so that when a row has no online snapshot, its
        /// status, host and port stay on screen.
        /// </summary>
        private void ClearOnlineData()
        {
            this.CurrentUser = UserEnum.None;
            this.NetworkAdaptersOnlineData = new NetworkAdapterOnlineData[0];
            this.SerialNumber = string.Empty;
            this.RMShellAndImageVersion = string.Empty;
        }

        /// <summary>
        /// Refresh the UI with the current settings in the database.
        /// This will not read the data from the devices, but the
        /// background services are updating these constantly.
        /// </summary>
        public async Task RefreshDataAsync()
        {
            try
            {
                DeviceModel deviceModelFromDb = null;

                var deviceId = this.DeviceId;
                using (var db = this.dbProvider.GetDb())
                {
                    // FirstAsync throws for an unknown id, and the catch below only logs it, so
                    // the displayed values stay as they were.
                    deviceModelFromDb = await db.Devices.Include(x => x.OnlineData).FirstAsync(x => x.Id == deviceId);
                }

                // Properties are set on the UI thread because this method may run on a pool
                // thread, and only data loaded by the query is used since the context is already
                // disposed.
                this.dispatcher.BeginInvoke(
                    () =>
                    {
                        if (deviceModelFromDb != null)
                        {
                            this.Status = deviceModelFromDb.Status;
                            this.HostName = deviceModelFromDb.HostName;
                            this.Port = deviceModelFromDb.Port;
                        }

                        // Status, host and port always come from the row, while the remaining
                        // fields depend on whether an online snapshot was stored.
                        if (deviceModelFromDb?.OnlineData?.OnlineData != null)
                        {
                            // A missing write-filter section reads as disabled, and a missing
                            // current user reads as None.
                            this.WriteFilterIsEnabledCurrentSession = deviceModelFromDb.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.IsEnabledCurrentSession ?? false;
                            this.CurrentUser = deviceModelFromDb.OnlineData?.OnlineData?.CurrentUser ?? UserEnum.None;
                            this.NetworkAdaptersOnlineData = deviceModelFromDb.OnlineData?.OnlineData?.NetworkAdaptersOnlineData;
                            this.SerialNumber = deviceModelFromDb.OnlineData?.OnlineData?.SerialNumber;
                            // With no image version the text is just the shell version, or empty;
                            // otherwise both are joined, so shell "6.1" and image "2.0" give "6.1
                            // - 2.0".
                            if (string.IsNullOrEmpty(deviceModelFromDb.OnlineData?.OnlineData?.ImageVersion))
                            {
                                this.RMShellAndImageVersion = deviceModelFromDb.OnlineData?.OnlineData?.ShellVersion ?? "";
                            }
                            else
                            {
                                this.RMShellAndImageVersion = deviceModelFromDb.OnlineData?.OnlineData?.ShellVersion + " - " +
                                                              deviceModelFromDb.OnlineData?.OnlineData?.ImageVersion;
                            }
                        }
                        else
                        {
                            this.ClearOnlineData();
                        }
                    });
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not update online data view.", e);
            }
        }

        public override void RefreshData()
        {
            // data will be set later and automatically and then need no refresh
        }

        /// <summary>
        /// Each subscription has a matching Unregister with the same handler, and the
        /// null-conditional skips both when no messenger was resolved.
        /// </summary>
        public override void RegisterMessages()
        {
            this.messenger?.Register<DbProjectChangedMessage>(this, this.OnProjectLoadedMessage);
            this.messenger?.Register<DbDeviceChangedMessage>(this, this.OnDeviceChangedMessage);
            this.messenger?.Register<MonitorServiceRefreshInProgressMessage>(this, this.OnMonitorServiceRefreshInProgressMessage);
            this.messenger?.Register<CurrentUserChangedMessage>(this, this.OnCurrentUserChangedMessage);
        }

        public override void UnregisterMessages()
        {
            this.messenger?.Unregister<DbProjectChangedMessage>(this, this.OnProjectLoadedMessage);
            this.messenger?.Unregister<DbDeviceChangedMessage>(this, this.OnDeviceChangedMessage);
            this.messenger?.Unregister<MonitorServiceRefreshInProgressMessage>(this, this.OnMonitorServiceRefreshInProgressMessage);
            this.messenger?.Unregister<CurrentUserChangedMessage>(this, this.OnCurrentUserChangedMessage);
        }

        private void OnDeviceChangedMessage(DbDeviceChangedMessage obj)
        {
            // Reloads only for online-data changes of this device, running on a pool thread
            // without awaiting.
            if (obj.DeviceId == this.DeviceId && obj.DeviceChangeType == DeviceChangeType.OnlineDataChanged)
            {
                Task.Run(this.RefreshDataAsync);
            }
        }

        private void OnProjectLoadedMessage(DbProjectChangedMessage obj)
        {
            // Any project change reloads, whatever it concerns; failures are logged inside
            // RefreshDataAsync.
            Task.Run(this.RefreshDataAsync);
        }

        private void OnMonitorServiceRefreshInProgressMessage(MonitorServiceRefreshInProgressMessage obj)
        {
            // Messages for other devices are ignored, and the flag mirrors the state the monitor
            // reported.
            if (obj.DeviceId == this.DeviceId)
            {
                this.RefreshInProgress = obj.IsRefreshInProgress;
            }
        }

        private void OnCurrentUserChangedMessage(CurrentUserChangedMessage obj)
        {
            // Re-raises property change notifications so that bindings re-read their values for
            // the new user.
            this.RaisePropertiesChanged();
        }
    }
}
