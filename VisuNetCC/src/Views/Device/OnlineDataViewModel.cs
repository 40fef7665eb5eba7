/*
 * Shows the live connection state and online data of one device as stored in the local database,
 * with commands for password entry, host name change and diagnostics. Navigation loads and then
 * subscribes, and navigation away unsubscribes. Device or project messages reload through
 * RefreshDataAsync on a worker thread, with the updates queued on the dispatcher. Monitor messages
 * toggle RefreshInProgress directly, and entering a password asks for an immediate refresh by
 * message instead of reloading here.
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
    using VisuNetCC.CommunicationServices.Monitoring;
    using VisuNetCC.Commands;
    using VisuNetCC.Commands.RMDevice;
    using VisuNetCC.Db;
    using VisuNetCC.Db.Base;
    using VisuNetCC.Db.Interfaces;
    using VisuNetCC.Db.Messages;
    using VisuNetCC.Db.Models;
    using VisuNetCC.Dialogs;
    using VisuNetCC.Infrastructure;
    using VisuNetCC.Infrastructure.DataTypes;
    using VisuNetCC.Infrastructure.Interfaces;
    using VisuNetCC.Infrastructure.Messages;
    using VisuNetCC.Services;
    using VisuNetCC.ServiceClient;
    using VisuNetServiceContracts;

    [POCOViewModel]
    public class OnlineDataViewModel : DbDataAwareViewModelBase
    {
        private readonly IMessenger messenger;
        private readonly IDialogService dialogService;
        private readonly DialogServiceResizable dialogServiceResizable;
        private readonly IDbProvider dbProvider;
        private readonly RmDeviceServiceLocator rmDeviceServiceLocator;
        private readonly IPrivilegeService privilegeService;
        private readonly IMessageBoxService messageBoxService;
        private readonly IDispatcher dispatcher;

        /// <summary>
        /// Use this factory: the generated POCO subclass provides change notification for the
        /// virtual properties and command properties for the methods marked [Command].
        /// </summary>
        public static OnlineDataViewModel Create(int deviceId) => ViewModelSource.Create(() => new OnlineDataViewModel(deviceId));

        public OnlineDataViewModel(int deviceId)
        {
            this.DeviceId = deviceId;

            this.messenger = IoC.Instance.Get<IMessenger>();
            this.dialogService = IoC.Instance.Get<IDialogService>();
            this.dialogServiceResizable = IoC.Instance.Get<DialogServiceResizable>();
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
        /// Changed only by monitor messages for this device, never by a database load.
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

        /// <summary>
        /// By the POCO naming convention, CanEnterPassword decides when the generated command is
        /// enabled.
        /// </summary>
        [Command]
        public async Task EnterPassword()
        {
            // Waits for the dialog command to finish, so the refresh request is sent only after
            // the dialog has been handled.
            await new OpenEnterPasswordDialogCommand(this.dialogService, this.dbProvider).ExecuteAsync(DeviceId);
            this.ForceRefresh();
        }

        /// <summary>
        /// Only a device whose stored status says the password was rejected offers this command;
        /// the status comes from the last load.
        /// </summary>
        public bool CanEnterPassword() => this.Status == ConnectionStatus.IncorrectPassword;

        [Command]
        public void ShowConnectionRefusedHint()
        {
            var result = this.messageBoxService.ShowMessage(
                Properties.Strings.ConnectionRefused_Message,
                Properties.Strings.ConnectionRefused_Title,
                MessageButton.YesNo,
                MessageIcon.Information);

            // Only a Yes answer resets the stored never-show choice for certificate warnings of
            // this device; No leaves it unchanged.
            if (result == MessageResult.Yes)
            {
                CertificateValidationService.ResetNeverShowCertificateWaring(this.DeviceId);
            }
        }

        [Command]
        public void ChangeHostName()
        {
            new ChangeHostNameCommand(this.dialogService, this.dbProvider, this.messenger).Execute(this.DeviceId);
        }

        /// <summary>
        /// Enabled only for a user holding the ManageDevices privilege.
        /// </summary>
        public bool CanChangeHostName() => this.privilegeService.HasPrivilege(Privilege.ManageDevices);

        [Command]
        public void ShowDiagnosticTools()
        {
            // Creates a new diagnostic view model per call and hands it this view model's services
            // instead of having it resolve its own.
            var viewModel = ViewModelSource.Create(() => new ShowDiagnosticToolsViewModel(this.DeviceId, this.rmDeviceServiceLocator, this.dbProvider, this.dispatcher));
            // The title joins host and port; for example, host Testg1 and port 8023 give
            // "Testg1:8023 - Diagnostic Tools".
            this.dialogServiceResizable.ShowDialog(MessageButton.OK, $"{this.HostName}:{this.Port} - Diagnostic Tools", "ShowDiagnosticToolsDialog", viewModel);
        }

        public bool CanShowHistory() => true;

        private void ForceRefresh()
        {
            // Only sends a request message carrying this device id; this method itself reloads
            // nothing.
            this.messenger.Send(new RequestImmediateRefreshMessage(this.DeviceId));
        }

        /// <summary>
        /// Resets connection fields as well as online fields, leaving the view as for an offline
        /// device on port 0.
        /// </summary>
        private void ClearData()
        {
            this.WriteFilterIsEnabledCurrentSession = false;
            this.Status = ConnectionStatus.Offline;
            this.HostName = string.Empty;
            this.Port = 0;
            this.ClearOnlineData();
        }

        /// <summary>
        /// Resets only the fields taken from the online payload, keeping status, host name and
        /// port.
        /// </summary>
        private void ClearOnlineData()
        {
            this.CurrentUser = UserEnum.Observer;
            this.NetworkAdaptersOnlineData = new NetworkAdapterOnlineData[0];
            this.SerialNumber = string.Empty;
            this.RMShellAndImageVersion = string.Empty;
        }

        /// <summary>
        /// Loads only the online data relation, since the offline fields are not shown here.
        /// </summary>
        public async Task RefreshDataAsync()
        {
            try
            {
                DeviceModel deviceModelFromDb = null;
                var deviceId = this.DeviceId;
                using (var db = this.dbProvider.GetDb())
                {
                    deviceModelFromDb = await db.Devices
                        .Include(x => x.OnlineData)
                        .FirstAsync(x => x.Id == deviceId);
                }

                this.dispatcher.BeginInvoke(() =>
                {
                    // Status, host name and port come from the device row itself, so they update
                    // even when no online payload is stored; only the online fields are cleared in
                    // that case.
                    if (deviceModelFromDb != null)
                    {
                        this.Status = deviceModelFromDb.Status;
                        this.HostName = deviceModelFromDb.HostName;
                        this.Port = deviceModelFromDb.Port;
                    }

                    if (deviceModelFromDb?.OnlineData?.OnlineData != null)
                    {
                        // Missing nested data falls back to defaults: no write filter data gives
                        // false, and no current user gives Observer.
                        this.WriteFilterIsEnabledCurrentSession = deviceModelFromDb?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.IsEnabledCurrentSession ?? false;
                        this.CurrentUser = deviceModelFromDb?.OnlineData?.OnlineData?.CurrentUser ?? UserEnum.Observer;
                        // Unlike ClearOnlineData, which sets an empty array, a missing adapter
                        // list comes through here as null.
                        this.NetworkAdaptersOnlineData = deviceModelFromDb?.OnlineData?.OnlineData?.NetworkAdaptersOnlineData;
                        this.SerialNumber = deviceModelFromDb?.OnlineData?.OnlineData?.SerialNumber;

                        // Example: shell 4.0 and image 2.1 give "4.0 - 2.1", and an empty image
                        // gives "4.0". A null shell with an empty image gives an empty string,
                        // while a null shell with image 2.1 gives " - 2.1" because concatenation
                        // treats null as empty.
                        if (string.IsNullOrEmpty(deviceModelFromDb.OnlineData.OnlineData.ImageVersion))
                        {
                            this.RMShellAndImageVersion = deviceModelFromDb.OnlineData.OnlineData.ShellVersion ?? "";
                        }
                        else
                        {
                            this.RMShellAndImageVersion = deviceModelFromDb.OnlineData.OnlineData.ShellVersion + " - " + deviceModelFromDb.OnlineData.OnlineData.ImageVersion;
                        }
                    }
                    else
                    {
                        this.ClearOnlineData();
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not update online data view.", ex);
            }
        }

        public override void RefreshData()
        {
        }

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
            // Reloads only for online data changes of this device. Other change types and other devices
            // are ignored.
            if (obj.DeviceId == this.DeviceId && obj.DeviceChangeType == DeviceChangeType.OnlineDataChanged)
            {
                // Fire and forget: RefreshDataAsync logs its own failures and queues the UI update
                // on the dispatcher.
                Task.Run(this.RefreshDataAsync);
            }
        }

        private void OnProjectLoadedMessage(DbProjectChangedMessage obj)
        {
            // Every project change reloads, whichever device it concerns.
            Task.Run(this.RefreshDataAsync);
        }

        private void OnMonitorServiceRefreshInProgressMessage(MonitorServiceRefreshInProgressMessage obj)
        {
            // Messages for other devices are ignored; the flag is set directly, without a database
            // read or the dispatcher.
            if (obj.DeviceId == this.DeviceId)
            {
                this.RefreshInProgress = obj.IsRefreshInProgress;
            }
        }

        private void OnCurrentUserChangedMessage(CurrentUserChangedMessage obj)
        {
            // Raises change notification for all properties so user-dependent bindings re-evaluate
            // without a reload.
            this.RaisePropertiesChanged();
        }
    }
}
