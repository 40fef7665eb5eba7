/*
 * This view model drives the ribbon bar for one device, identified by DeviceId. It reads the
 * device's online and offline data from the database and keeps the results in change-notifying
 * properties. Those properties, the current user's privileges and the service-version flag decide
 * whether each command is enabled. Each command then hands the device id to a command object,
 * which comes from IoC or is built with the injected services. NavigatedToAsync loads the data and
 * then subscribes to messenger messages, and NavigatingFrom unsubscribes. Device-change and
 * project-change messages start a reload on the thread pool, and some commands ask for an
 * immediate refresh through the messenger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpf.WindowsUI.Navigation;

namespace VisuNetCC.Views.Device
{
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.DataAnnotations;
    using DevExpress.Mvvm.POCO;
    using DevExpress.Utils.CommonDialogs;

    using Microsoft.EntityFrameworkCore;

    using VisuNetCC.Commands;
    using VisuNetCC.Commands.RMDevice;
    using VisuNetCC.CommunicationServices;
    using VisuNetCC.CommunicationServices.Monitoring;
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
    using VisuNetCC.Services;

    using VisuNetServiceContracts;

    /// <summary>
    /// With the POCO view-model attribute, the DevExpress POCO mechanism makes each virtual
    /// property raise change notifications. Each [Command] method becomes a command, and its
    /// matching Can-method serves as the CanExecute check.
    /// </summary>
    [POCOViewModel]
    public class DeviceRibbonBarViewModel : DbDataAwareViewModelBase
    {
        /// <summary>
        /// All seven services are resolved once in the constructor and then shared by the commands
        /// and the refresh logic.
        /// </summary>
        private readonly IMessenger messenger;
        private readonly IDialogService dialogService;
        private readonly IDbProvider dbProvider;
        private readonly RmDeviceServiceLocator rmDeviceServiceLocator;
        private readonly IPrivilegeService privilegeService;
        private readonly IMessageBoxService messageBoxService;
        private readonly IDispatcher dispatcher;

        public static DeviceRibbonBarViewModel Create(int deviceId)
        {
            // ViewModelSource.Create builds the runtime-generated subclass. Only that subclass
            // raises notifications for the virtual properties and exposes the commands, so an
            // instance built with new on its own would not update bindings.
            return ViewModelSource.Create(() => new DeviceRibbonBarViewModel(deviceId));
        }

        public DeviceRibbonBarViewModel(int deviceId)
        {
            // DeviceId selects both the database row loaded in RefreshDataAsync and the remote
            // service returned by rmDeviceServiceLocator.
            this.DeviceId = deviceId;

            this.messenger = IoC.Instance.Get<IMessenger>();
            this.dialogService = IoC.Instance.Get<IDialogService>();
            this.dbProvider = IoC.Instance.Get<IDbProvider>();
            this.privilegeService = IoC.Instance.Get<IPrivilegeService>();
            this.rmDeviceServiceLocator = IoC.Instance.Get<RmDeviceServiceLocator>();
            this.messageBoxService = IoC.Instance.Get<IMessageBoxService>();
            this.dispatcher = IoC.Instance.Get<IDispatcher>();
        }

        /// <summary>
        ///     Invoked after the page is fully navigated to.
        /// </summary>
        /// <param name="e">Navigation Event Arguments</param>
        public async Task NavigatedToAsync(NavigationEventArgs e)
        {
            // The data is loaded before the handlers are registered, so a change message only
            // triggers a reload once the first load has finished.
            await this.RefreshDataAsync();
            this.RegisterMessages();
        }

        /// <summary>
        ///     Triggered when the page is being navigated away from.
        /// </summary>
        /// <param name="e">Navigating Event Arguments</param>
        public void NavigatingFrom(NavigatingEventArgs e)
        {
            // Unregistering must mirror RegisterMessages exactly, so the messenger no longer calls
            // handlers on this instance after navigation leaves the page.
            this.UnregisterMessages();
        }

        public virtual int DeviceId { get; set; }

        public virtual ConnectionStatus Status { get; set; }

        public virtual MaintenanceModeServiceState MaintenanceModeState { get; set; }

        public virtual DateTime? LastSynchronizationTime { get; set; }

        public virtual bool IsWriteFilterInstalled { get; set; }

        public virtual bool IsWriteFilterInCurrentSessionEnabled { get; set; }

        public virtual bool MouseDisabled { get; set; }

        public virtual bool KeyboardDisabled { get; set; }

        public virtual bool TouchDisabled { get; set; }

        /// <summary>
        /// RefreshDataAsync sets this to true when the device reports a service version that fails
        /// the protocol-compatibility test. Every Can-method except CanEnterPassword returns false
        /// while it is set.
        /// </summary>
        public virtual bool IsServiceVersionTooNew { get; set; }


        [Command]
        public async Task EnterPassword()
        {
            await new OpenEnterPasswordDialogCommand(this.dialogService, this.dbProvider).ExecuteAsync(this.DeviceId);

            // manual request to refresh all data because there is no notice to the main window in this case
            this.ForceRefresh();
        }
        /// <summary>
        /// The password dialog is only offered when the stored status says the password was
        /// rejected.
        /// </summary>
        public bool CanEnterPassword() => this.Status == ConnectionStatus.IncorrectPassword;


        [Command]
        public async Task LeaveMaintenanceMode()
        {
            // The device service is looked up on each call by DeviceId. Unlike EnterPassword and
            // LocalInputStateChanged, no refresh is requested afterwards.
            var service = rmDeviceServiceLocator.GetInstance(DeviceId);
            await service.LeaveMaintenanceModeAsync();
        }

        /// <summary>
        /// Maintenance mode can be left from any state other than Normal. The connection status is
        /// not checked.
        /// </summary>
        public bool CanLeaveMaintenanceMode() =>
            this.MaintenanceModeState != MaintenanceModeServiceState.Normal
            && !this.IsServiceVersionTooNew;


        [Command]
        public void DownloadSingleDeviceData() => IoC.Instance.Get<DownloadSettingsCommand>().Execute(this.DeviceId);

        /// <summary>
        /// Single-device actions like this one require the Online status. Many of the wizard
        /// variants only check privileges, because they receive the id inside a one-element list
        /// rather than the id itself.
        /// </summary>
        public bool CanDownloadSingleDeviceData() => this.Status == ConnectionStatus.Online && !this.IsServiceVersionTooNew;


        [Command]
        public void DownloadWizard() => IoC.Instance.Get<DownloadWizardCommand>().Execute(new List<int> { this.DeviceId });

        public bool CanDownloadWizard() => !this.IsServiceVersionTooNew;


        [Command]
        public void UploadSingleSettings() => IoC.Instance.Get<UploadSettingsCommand>().Execute(this.DeviceId);

        /// <summary>
        /// Uploading requires three things: the device is Online, the user holds the
        /// ReadWriteDevices privilege, and the service version is compatible. CanUploadWizard,
        /// CanAutoLogon, CanChangeWindowsPassword and CanImportSslCertificate use the same three
        /// checks.
        /// </summary>
        public bool CanUploadSingleSettings() => this.Status == ConnectionStatus.Online
            && this.privilegeService.HasPrivilege(Privilege.ReadWriteDevices)
            && !this.IsServiceVersionTooNew;


        [Command]
        public void UploadWizard() => IoC.Instance.Get<UploadWizardCommand>().Execute(new List<int> { this.DeviceId });

        public bool CanUploadWizard() => this.Status == ConnectionStatus.Online
            && this.privilegeService.HasPrivilege(Privilege.ReadWriteDevices)
            && !this.IsServiceVersionTooNew;


        [Command]
        public void DeleteDevice() => IoC.Instance.Get<DeleteDevicesCommand>().Execute(new List<int> { this.DeviceId });

        /// <summary>
        /// Deleting a device does not depend on the connection status, so an offline device can
        /// still be removed when the user holds ManageDevices.
        /// </summary>
        public bool CanDeleteDevice() =>
            this.privilegeService.HasPrivilege(Privilege.ManageDevices)
            && !this.IsServiceVersionTooNew;


        [Command]
        public void FirmwareUpdateWizard() => IoC.Instance.Get<FirmwareUpdateWizardCommand>().Execute(new List<int> { this.DeviceId });

        public bool CanFirmwareUpdateWizard() =>
            this.privilegeService.HasPrivilege(Privilege.FirmwareUpdate)
            && !this.IsServiceVersionTooNew;


        [Command]
        public void ChangeHostName()
        {
            // This command is built directly from the dialog service, the database provider and
            // the messenger instead of being resolved from IoC.
            new ChangeHostNameCommand(this.dialogService, this.dbProvider, this.messenger).Execute(this.DeviceId);
        }


        [Command]
        public void ImportSslCertificate()
        {
            IoC.Instance.Get<ImportSslCertificateCommand>().Execute(this.DeviceId);
        }

        public bool CanImportSslCertificate() => this.Status == ConnectionStatus.Online
                                                 && this.privilegeService.HasPrivilege(Privilege.ReadWriteDevices)
                                                 && !this.IsServiceVersionTooNew;

        /// <summary>
        /// Renaming is gated by the device management privilege, not by read-write.
        /// </summary>
        public bool CanChangeHostName() =>
            this.privilegeService.HasPrivilege(Privilege.ManageDevices)
            && !this.IsServiceVersionTooNew;


        [Command]
        public void AutoLogon() => IoC.Instance.Get<AutoLogonCommand>().Execute(this.DeviceId);

        public bool CanAutoLogon() => this.Status == ConnectionStatus.Online
            && this.privilegeService.HasPrivilege(Privilege.ReadWriteDevices)
            && !this.IsServiceVersionTooNew;


        [Command]
        public void ChangeWindowsPassword() => IoC.Instance.Get<ChangeWindowsPasswordCommand>().Execute(this.DeviceId);

        public bool CanChangeWindowsPassword() => this.Status == ConnectionStatus.Online
            && this.privilegeService.HasPrivilege(Privilege.ReadWriteDevices)
            && !this.IsServiceVersionTooNew;


        [Command]
        public void CloneDeviceWizard() => IoC.Instance.Get<CloneDeviceWizardCommand>().Execute(new List<int> { this.DeviceId });

        /// <summary>
        /// Cloning also needs a recorded synchronization time. ClearData resets it to null, so a
        /// device with incomplete stored data cannot be cloned.
        /// </summary>
        public bool CanCloneDeviceWizard() =>
            this.privilegeService.HasPrivilege(Privilege.ReadWriteDevices)
            && this.LastSynchronizationTime != null
            && !this.IsServiceVersionTooNew;


        [Command]
        public void RfidConfigurationWizard() => IoC.Instance.Get<RfidConfigurationCommand>().Execute(new List<int> { this.DeviceId });

        public bool CanRfidConfigurationWizard() =>
            this.privilegeService.HasPrivilege(Privilege.ReadWriteDevices)
            && !this.IsServiceVersionTooNew;


        [Command]
        public void ShutdownSingleDevice() => IoC.Instance.Get<ShutdownDeviceCommand>().Execute(this.DeviceId);

        /// <summary>
        /// Shutdown and restart of a single device need both the ShutdownDevice privilege and an
        /// Online status. The wizard forms only check the privilege.
        /// </summary>
        public bool CanShutdownSingleDevice() => this.privilegeService.HasPrivilege(Privilege.ShutdownDevice) && this.Status == ConnectionStatus.Online
                                                 && !this.IsServiceVersionTooNew;


        [Command]
        public void ShutdownWizard() => IoC.Instance.Get<ShutdownWizardCommand>().Execute(new List<int> { this.DeviceId });

        public bool CanShutdownWizard() =>
            this.privilegeService.HasPrivilege(Privilege.ShutdownDevice)
            && !this.IsServiceVersionTooNew;


        [Command]
        public void RestartSingleDevice() => IoC.Instance.Get<RestartDeviceCommand>().Execute(this.DeviceId);

        public bool CanRestartSingleDevice() => this.privilegeService.HasPrivilege(Privilege.ShutdownDevice) && this.Status == ConnectionStatus.Online
                                                 && !this.IsServiceVersionTooNew;


        [Command]
        public void RestartWizard() => IoC.Instance.Get<RestartWizardCommand>().Execute(new List<int> { this.DeviceId });

        public bool CanRestartWizard() =>
            this.privilegeService.HasPrivilege(Privilege.ShutdownDevice)
            && !this.IsServiceVersionTooNew;


        [Command]
        public void StartSessionShadowing()
        {
            // The document service is looked up by the key "windowedDocumentService" and passed on
            // to the shadowing command, so the command opens its view through it.
            var documentService = this.GetService<IDocumentManagerService>("windowedDocumentService");

            IoC.Instance.Get<SessionShadowingCommand>().Execute(this.DeviceId, documentService);
        }

        public bool CanStartSessionShadowing() =>
            this.privilegeService.HasPrivilege(Privilege.RemoteInteraction)
            && this.Status == ConnectionStatus.Online 
            && !this.IsServiceVersionTooNew;


        [Command]
        public void BroadcastMessage() => new BroadcastMessageCommand(this.dialogService, this.rmDeviceServiceLocator).Execute(this.DeviceId);

        /// <summary>
        /// Broadcasting a message is gated by the ShutdownDevice privilege, and the device must be
        /// Online.
        /// </summary>
        public bool CanBroadcastMessage() =>
            this.privilegeService.HasPrivilege(Privilege.ShutdownDevice)
            && this.Status == ConnectionStatus.Online
            && !this.IsServiceVersionTooNew;


        [Command]
        public async Task LocalInputStateChanged(string param)
        {
            // Only the input named by param gets a value, and the other two stay null. For
            // example, "Keyboard" with KeyboardDisabled false gives SetLocalInputStateAsync(null,
            // true, null).
            bool? mouse = null;
            bool? keyboard = null;
            bool? touch = null;
            // The comparison ignores case through ToLower. A null param throws before the switch.
            // An unknown value leaves all three arguments null, and the remote call is still made.
            switch (param.ToLower())
            {
                case "mouse": mouse = !this.MouseDisabled; break;
                case "keyboard": keyboard = !this.KeyboardDisabled; break;
                case "touch": touch = !this.TouchDisabled; break;
            }
            await rmDeviceServiceLocator.GetInstance(DeviceId).SetLocalInputStateAsync(mouse, keyboard, touch);

            // manually request a refresh so that the change is applied instantly
            ForceRefresh();
        }
        /// <summary>
        /// Toggling local input is gated by the ShutdownDevice privilege and an Online status, the
        /// same checks as shutdown and broadcast.
        /// </summary>
        public bool CanLocalInputStateChanged(string param)
            => this.privilegeService.HasPrivilege(Privilege.ShutdownDevice)
               && this.Status == ConnectionStatus.Online
               && !this.IsServiceVersionTooNew;


        [Command]
        public void CleanupWizard() => IoC.Instance.Get<CleanupWizardCommand>().Execute(new List<int> { this.DeviceId });

        public bool CanCleanupWizard() =>
            this.privilegeService.HasPrivilege(Privilege.ShutdownDevice)
            && !this.IsServiceVersionTooNew;


        [Command]
        public void ThemeWizard() => IoC.Instance.Get<ThemeWizardCommand>().Execute(new List<int> { this.DeviceId });

        public bool CanThemeWizard() =>
            this.privilegeService.HasPrivilege(Privilege.ReadWriteDevices)
            && !this.IsServiceVersionTooNew;


        [Command]
        public void ApplyImageWizard() => IoC.Instance.Get<ApplyImageWizardCommand>().Execute(new List<int> { this.DeviceId });

        public bool CanApplyImageWizard() =>
            this.privilegeService.HasPrivilege(Privilege.ShutdownDevice)
            && !this.IsServiceVersionTooNew;


        [Command]
        public void CaptureImageWizard() => IoC.Instance.Get<CaptureImageWizardCommand>().Execute(new List<int> { this.DeviceId });

        public bool CanCaptureImageWizard() =>
            this.privilegeService.HasPrivilege(Privilege.ShutdownDevice)
            && !this.IsServiceVersionTooNew;


        /// <summary>
        ///     Manually request a refresh of the currently online data.
        /// </summary>
        private void ForceRefresh()
            => this.messenger.Send(new RequestImmediateRefreshMessage(this.DeviceId));


        /// <summary>
        ///     Reset the view model's status and data.
        /// </summary>
        private void ClearData()
        {
            // These are the fallback values used when the stored online or offline data is
            // missing. The write filter counts as installed but not enabled, and all local input
            // counts as enabled. The Offline status set here is overwritten straight after
            // ClearData returns, because RefreshDataAsync then copies the stored status.
            this.Status = ConnectionStatus.Offline;
            this.MaintenanceModeState = MaintenanceModeServiceState.Normal;
            this.IsWriteFilterInstalled = true;
            this.IsWriteFilterInCurrentSessionEnabled = false;
            this.MouseDisabled = false;
            this.KeyboardDisabled = false;
            this.TouchDisabled = false;
            this.LastSynchronizationTime = null;
            this.IsServiceVersionTooNew = false;
        }


        /// <summary>
        ///     Load all data required for displaying.
        /// </summary>
        public async Task RefreshDataAsync()
        {
            // Any exception from the query, including a missing device row, is only logged. In
            // that case the properties keep their previous values.
            try
            {
                DeviceModel deviceModelFromDb = null;
                // The id is copied into a local so the query expression captures a plain value
                // rather than the virtual property.
                var deviceId = this.DeviceId;

                using (Db db = this.dbProvider.GetDb())
                {
                    // Both related data sets are loaded in the same query. FirstAsync throws if no
                    // device has this id, and the catch below handles it.
                    deviceModelFromDb = await db.Devices
                        .Include(x => x.OnlineData)
                        .Include(x => x.OfflineData)
                        .FirstAsync(x => x.Id == deviceId);
                }

                //Important: No waits after this line. Must be done to avoid multi-threading issues due to context switches...
                this.dispatcher.BeginInvoke(() =>
                {

                    // There are sometimes ill-formed states of the system where the OnlineData may be null although it is
                    // not expected. Thus, check for each of the relevant fields.
                    if (deviceModelFromDb?.OnlineData?.OnlineData != null && deviceModelFromDb?.OfflineData != null)
                    {
                        // A missing maintenance state maps to Normal, and missing write-filter
                        // data maps to not installed and not enabled. A missing input flag counts
                        // as enabled, so the Disabled property is false. For example, MouseEnabled
                        // false gives MouseDisabled true.
                        this.MaintenanceModeState = deviceModelFromDb?.OnlineData?.OnlineData?.MaintenanceModeState
                                                    ?? MaintenanceModeServiceState.Normal;
                        this.IsWriteFilterInstalled = deviceModelFromDb?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData
                                                          ?.IsInstalled ?? false;
                        this.IsWriteFilterInCurrentSessionEnabled = deviceModelFromDb?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData
                                                                        ?.IsEnabledCurrentSession ?? false;
                        this.MouseDisabled = !(deviceModelFromDb?.OnlineData?.OnlineData?.LocalInputState.MouseEnabled ?? true);
                        this.KeyboardDisabled = !(deviceModelFromDb?.OnlineData?.OnlineData?.LocalInputState.KeyboardEnabled ?? true);
                        this.TouchDisabled = !(deviceModelFromDb?.OnlineData?.OnlineData?.LocalInputState.TouchEnabled ?? true);
                        this.LastSynchronizationTime = deviceModelFromDb?.OfflineData?.LastSynchronizationTime;

                        // A device with no reported service version is treated as compatible.
                        // Otherwise the flag is the negated result of the protocol-revision check.
                        if (!string.IsNullOrEmpty(deviceModelFromDb?.OnlineData?.CurrentServiceVersion))
                        {
                            this.IsServiceVersionTooNew =
                                !VersionCapabilityTester.IsProtocolRevisionCompatible(deviceModelFromDb?.OnlineData?.CurrentServiceVersion);
                        }
                        else
                        {
                            this.IsServiceVersionTooNew = false;
                        }
                    }
                    else
                    {
                        this.ClearData();
                    }

                    // Status is copied from the database row in both branches. So even a device
                    // with incomplete data shows its stored connection status rather than the
                    // Offline value from ClearData.
                    this.Status = deviceModelFromDb.Status;
                });

            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not update online data view.", ex);
            }
        }

        /// <summary>
        /// This override is intentionally empty because loading is done by RefreshDataAsync.
        /// </summary>
        public override void RefreshData()
        {
        }

        public override void RegisterMessages()
        {
            // The null-conditional calls skip registration if IoC returned no messenger.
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
            // Only Changed notifications for this device start a reload. Other change types and
            // other devices' notifications are ignored.
            if (obj.DeviceId == this.DeviceId &&
                obj.DeviceChangeType == DeviceChangeType.Changed)
            {
                // The reload runs on the thread pool and is not awaited. RefreshDataAsync logs its
                // own errors and hands the UI updates back to the dispatcher.
                Task.Run(this.RefreshDataAsync);
            }
        }

        private void OnProjectLoadedMessage(DbProjectChangedMessage obj)
        {
            // Any project change reloads this device's data, whichever device or project the
            // message names.
            Task.Run(this.RefreshDataAsync);
        }

        private void OnCurrentUserChangedMessage(CurrentUserChangedMessage obj)
        {
            // The Can-methods read privileges of the current user, which is not one of the view
            // model's properties. So a change notification is raised with an empty name list
            // instead of naming a specific property.
            this.RaisePropertiesChanged(Array.Empty<string>());
        }
    }
}
