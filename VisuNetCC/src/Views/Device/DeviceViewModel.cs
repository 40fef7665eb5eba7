/*
 * Shows a single device page: it reloads one device row from the database, applies it to bindable
 * properties on the dispatcher, and enables commands from privileges, connection status and the
 * device's service and shell versions. It is built through the DevExpress ViewModelSource proxy,
 * so virtual auto-properties notify the view. Navigating to the page resolves the device service,
 * runs the database refresh, navigates the six child view models, registers messenger handlers,
 * asks for an immediate refresh and queues an automatic settings download. Device, project and
 * user messages trigger reloads or re-notification. Factory reset reports update a notification
 * text. NavigatingFrom removes the handlers that NavigatedTo registered, so the two calls must
 * pair.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.WindowsUI.Navigation;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VisuNetCC.CommunicationServices;
using VisuNetCC.CommunicationServices.Monitoring;
using VisuNetCC.Commands;
using VisuNetCC.Commands.RMDevice;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Messages;
using VisuNetCC.Messages;
using VisuNetCC.Models;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Properties;
using VisuNetServiceContracts.DataTypes;

namespace VisuNetCC.Views.Device
{
    /// <summary>
    /// DevExpress generates a subclass for this attribute: virtual auto-properties raise
    /// PropertyChanged, and each [Command] method becomes a command whose CanExecute is the
    /// matching Can* method, found by name.
    /// </summary>
    [POCOViewModel]
    public class DeviceViewModel : NavigationViewModelBase, INavigationAware, IDbDataAware
    {
        private readonly DelegateCommand renameRmCommand;
        private readonly DelegateCommand openTaskSwitcherCommand;
        private DelegateCommand convertWizardCommand;

        /// <summary>
        /// RaiseCanExecuteChanged walks only this set, so it refreshes the rename and task switcher
        /// commands but not the password or convert wizard commands.
        /// </summary>
        private readonly HashSet<IDelegateCommand> commands;

        private readonly IMessenger messenger;
        private readonly IDialogService dialogService;
        private readonly IPrivilegeService privilegeService;
        private readonly RmDeviceServiceLocator rmDeviceServiceLocator;
        private readonly LicenseChecker licenseChecker;
        private readonly IDbProvider dbProvider;
        private readonly IDispatcher dispatcher;

        private IMessageBoxService messageBoxService;
        private bool showCleanupNotificationBar;
        private bool showConvertNotificationBar;
        /// <summary>
        /// Set while InitiateAutoDownload runs and cleared right after, so a second call made
        /// during that run returns early.
        /// </summary>
        private bool autoDownloadRunning;
        /// <summary>
        /// Blocks overlapping cleanup status queries; the finally block in
        /// UpdateCleanupNotificationBarAsync clears it even when the query throws.
        /// </summary>
        private bool cleanupNotificationUpdateIsRunning;
        private ICommand enterPasswordCommand;

        /// <summary>
        /// Assigned at the start of each navigation refresh, before the first cleanup status query
        /// reads it.
        /// </summary>
        private RmDeviceService RMDeviceService { get; set; }

        public static DeviceViewModel Create(
            int deviceId,
            IMessenger messenger,
            IDialogService dialogService,
            IPrivilegeService privilegeService,
            RmDeviceServiceLocator rmDeviceServiceLocator,
            IDbProvider dbProvider,
            IDispatcher dispatcher)
        {
            // Goes through ViewModelSource so the caller gets the generated proxy with change
            // notification; the arguments are handed to the protected constructor in the same
            // order.
            return ViewModelSource<DeviceViewModel>.Create(
                deviceId,
                messenger,
                dialogService,
                privilegeService,
                rmDeviceServiceLocator,
                dbProvider,
                dispatcher);
        }

        private readonly string defaultFactoryResetMessage = "Wait for response of the Factory Reset.";

        private string factoryResetNotificationText = string.Empty;

        private string cleanupNotificationText = string.Empty;
        /// <summary>
        /// Starts with empty versions and is replaced on every database refresh, so capability
        /// checks made before the first refresh use empty versions.
        /// </summary>
        private VersionCapabilityTester onlineCapabilityTester = new VersionCapabilityTester(string.Empty, string.Empty);

        protected DeviceViewModel(
            int deviceId,
            IMessenger messenger,
            IDialogService dialogService,
            IPrivilegeService privilegeService,
            RmDeviceServiceLocator rmDeviceServiceLocator,
            IDbProvider dbProvider,
            IDispatcher dispatcher)
        {
            DeviceId = deviceId;
            this.messenger = messenger;
            this.dialogService = dialogService;
            this.privilegeService = privilegeService;
            this.rmDeviceServiceLocator = rmDeviceServiceLocator;
            this.dbProvider = dbProvider;
            this.dispatcher = dispatcher;

            // Each child view model gets the same device id and receives NavigatedToAsync in
            // RunNavigationRefresh.
            DeviceRibbonBarViewModel = DeviceRibbonBarViewModel.Create(DeviceId);
            OnlineDataViewModel = OnlineDataViewModel.Create(DeviceId);
            OfflineDataViewModel = OfflineDataViewModel.Create(DeviceId);
            SessionShadowingViewModel = SessionShadowingViewModel.Create(DeviceId);
            ProfileViewModel = ProfileViewModel.Create(DeviceId);
            AppViewModel = AppViewModel.Create(DeviceId);

            licenseChecker = IoC.Instance.Get<LicenseChecker>();

            renameRmCommand = new DelegateCommand(RenameRm, CanRenameRm);
            openTaskSwitcherCommand = new DelegateCommand(OpenTaskSwitcher, CanOpenTaskSwitcher);
            enterPasswordCommand = new AsyncCommand(EnterPasswordAsync, CanEnterPassword);
            convertWizardCommand = new DelegateCommand(ConvertWizard, CanConvertWizard);

            commands = new HashSet<IDelegateCommand>
            {
                renameRmCommand,
                openTaskSwitcherCommand,
            };

            // Until the first factory reset report for this device arrives, the notification shows
            // this default wait text.
            FactoryResetNotificationText = DataContractCopier.GetDeepCopy(defaultFactoryResetMessage);
        }

        #region ViewmodelProperties

        public virtual DeviceRibbonBarViewModel DeviceRibbonBarViewModel { get; set; }

        public virtual OnlineDataViewModel OnlineDataViewModel { get; set; }

        public virtual OfflineDataViewModel OfflineDataViewModel { get; set; }

        public virtual SessionShadowingViewModel SessionShadowingViewModel { get; set; }

        public virtual ProfileViewModel ProfileViewModel { get; set; }

        public virtual AppViewModel AppViewModel { get; set; }

        /// <summary>
        /// Resolved from the view's services on first access, then reused from the field.
        /// </summary>
        protected IMessageBoxService MessageBoxService
        {
            get
            {
                if (messageBoxService == null)
                {
                    messageBoxService = this.GetService<IMessageBoxService>();
                }

                return messageBoxService;
            }
        }

        #endregion ViewmodelProperties

        #region ViewProperties

        public virtual int DeviceId { get; protected set; }

        public virtual ConnectionStatus Status { get; set; }

        public virtual DateTime? LastSynchronizationTime { get; set; }

        public virtual string Name { get; set; }

        public virtual bool WriteFilterIsEnabledCurrentSession { get; set; }

        public virtual CleanupStatusOnlineDataEnum CleanupStatus { get; set; }

        public virtual bool IsDirty { get; set; }
        /// <summary>
        /// Set during refresh when the online service version fails the protocol revision check;
        /// while true, most commands and the automatic download are blocked.
        /// </summary>
        public virtual bool IsServiceVersionTooNew { get; set; }

        public bool ShowConvertNotificationBar
        {
            get => showConvertNotificationBar;
            set => SetProperty(ref showConvertNotificationBar, value, nameof(ShowConvertNotificationBar));
        }

        public bool ShowCleanupNotificationBar
        {
            get => showCleanupNotificationBar;
            set => SetProperty(ref showCleanupNotificationBar, value, nameof(ShowCleanupNotificationBar));
        }

        public string CleanupNotificationText
        {
            get => cleanupNotificationText;
            set => SetProperty(ref cleanupNotificationText, value, nameof(CleanupNotificationText));
        }

        public string FactoryResetNotificationText
        {
            get => factoryResetNotificationText;
            set => SetProperty(ref factoryResetNotificationText, value, nameof(FactoryResetNotificationText));
        }

        public ICommand RenameRmCommand => renameRmCommand;

        public ICommand OpenTaskSwitcherCommand => openTaskSwitcherCommand;

        public ICommand EnterPasswordCommand
        {
            get => enterPasswordCommand;
            set => SetProperty(ref enterPasswordCommand, value, nameof(EnterPasswordCommand));
        }

        public DelegateCommand ConvertWizardCommand
        {
            get => convertWizardCommand;
            set => SetProperty(ref convertWizardCommand, value, nameof(ConvertWizardCommand));
        }

        #endregion ViewProperties

        #region Commands

        private void RenameRm()
        {
            IoC.Instance.Get<RenameRmCommand>().Execute(DeviceId);
        }

        private bool CanRenameRm()
        {
            return privilegeService.HasPrivilege(Privilege.ManageDevices);
        }

        private void OpenTaskSwitcher()
        {
            IoC.Instance.Get<RmDeviceServiceLocator>().GetInstance(DeviceId).OpenTaskSwitcher();
        }

        /// <summary>
        /// All four conditions must hold: shutdown privilege, online status, a service or shell
        /// version that supports the task switcher, and a compatible protocol revision.
        /// </summary>
        private bool CanOpenTaskSwitcher()
        {
            return privilegeService.HasPrivilege(Privilege.ShutdownDevice)
                && Status == ConnectionStatus.Online
                   && onlineCapabilityTester.SupportsOpeningTaskSwitcher()
                   && !IsServiceVersionTooNew;
        }

        /// <summary>
        /// By the POCO naming rule, CanDownloadSingleDeviceData supplies the can-execute state of
        /// the command generated from this method.
        /// </summary>
        [Command]
        public void DownloadSingleDeviceData()
        {
            IoC.Instance.Get<DownloadSettingsCommand>().Execute(DeviceId);
        }

        public bool CanDownloadSingleDeviceData()
        {
            return Status == ConnectionStatus.Online && !IsServiceVersionTooNew;
        }

        [Command]
        public void UploadSingleSettings()
        {
            IoC.Instance.Get<UploadSettingsCommand>().Execute(DeviceId);
        }

        public bool CanUploadSingleSettings()
        {
            return Status == ConnectionStatus.Online
                && privilegeService.HasPrivilege(Privilege.ReadWriteDevices)
                && !IsServiceVersionTooNew;
        }

        [Command]
        public void RestartSingleDevice()
        {
            IoC.Instance.Get<RestartDeviceCommand>().Execute(DeviceId);
        }

        public bool CanRestartSingleDevice()
        {
            return privilegeService.HasPrivilege(Privilege.ShutdownDevice)
                && Status == ConnectionStatus.Online  && !IsServiceVersionTooNew;
        }

        /// <summary>
        /// The profile commands forward to ProfileViewModel, and their Can* methods return false
        /// when it is null.
        /// </summary>
        [Command]
        public void CopyProfile()
        {
            ProfileViewModel?.CopyProfile();
        }

        public bool CanCopyProfile()
        {
            return ProfileViewModel?.CanCopyProfile() ?? false;
        }

        [Command]
        public void PasteProfile()
        {
            ProfileViewModel?.PasteProfile();
        }

        public bool CanPasteProfile()
        {
            return ProfileViewModel?.CanPasteProfile() ?? false;
        }

        [Command]
        public void DeleteProfile()
        {
            ProfileViewModel?.DeleteProfile();
        }

        public bool CanDeleteProfile()
        {
            return ProfileViewModel?.CanDeleteProfile() ?? false;
        }

        /// <summary>
        /// After the dialog closes, a refresh is requested for this device so that a status change
        /// after the new password reaches the page.
        /// </summary>
        public async Task EnterPasswordAsync()
        {
            var command = new OpenEnterPasswordDialogCommand(dialogService, dbProvider);
            await command.ExecuteAsync(DeviceId);
            ForceRefresh();
        }

        /// <summary>
        /// The password command is available only while the stored status is IncorrectPassword.
        /// </summary>
        public bool CanEnterPassword()
        {
            return Status == ConnectionStatus.IncorrectPassword;
        }

        /// <summary>
        /// The wizard command takes a list of device ids, so the single id is wrapped. Afterwards
        /// every property is re-notified so the view picks up the changes.
        /// </summary>
        private void ConvertWizard()
        {
            var deviceIds = new List<int>() { DeviceId };
            IoC.Instance.Get<ConvertWizardCommand>().Execute(deviceIds);
            RaisePropertiesChanged();
        }

        private bool CanConvertWizard()
        {
            return Status == ConnectionStatus.Online && !IsServiceVersionTooNew;
        }

        #endregion Commands

        #region Navigation
        /// <summary>
        /// The refresh runs on a thread-pool task that is not awaited, so this returns at once and
        /// the page fills in as the data arrives.
        /// </summary>
        public void NavigatedTo(NavigationEventArgs e)
        {
            Task.Run(async () =>
            {
                await RunNavigationRefresh(e);
            });
        }

        /// <summary>
        /// The device service must be resolved before RefreshDataAsync, because the cleanup update
        /// uses it. Handlers are registered only after the children have navigated, and the
        /// automatic download is queued last, on the dispatcher.
        /// </summary>
        private async Task RunNavigationRefresh(NavigationEventArgs e)
        {
            RMDeviceService = rmDeviceServiceLocator.GetInstance(DeviceId);

            await RefreshDataAsync();

            await OnlineDataViewModel.NavigatedToAsync(e);
            await OfflineDataViewModel.NavigatedToAsync(e);
            await ProfileViewModel.NavigatedToAsync(e);
            await AppViewModel.NavigatedToAsync(e);
            await DeviceRibbonBarViewModel.NavigatedToAsync(e);
            await SessionShadowingViewModel.NavigatedToAsync(e);

            RegisterMessages();
            ForceRefresh();

            dispatcher.BeginInvoke(InitiateAutoDownload);
        }

        public void NavigatingFrom(NavigatingEventArgs e)
        {
            UnregisterMessages();
        }

        public void NavigatedFrom(NavigationEventArgs e)
        {
        }
        #endregion Navigation

        #region Functions

        /// <summary>
        /// Downloads settings only when the service version is compatible, the device has never
        /// been synchronized and it is online. Example: LastSynchronizationTime null, Status
        /// Online, IsServiceVersionTooNew false gives one DownloadSettingsCommand run. A later sync
        /// time skips it.
        /// </summary>
        private void InitiateAutoDownload()
        {
            if (IsServiceVersionTooNew)
            {
                Log.Debug(this, "Do not auto download. Service Version is unknown or to new.");
                return;
            }

            if (autoDownloadRunning)
            {
                return;
            }

            autoDownloadRunning = true;

            if (!LastSynchronizationTime.HasValue && Status == ConnectionStatus.Online)
            {
                IoC.Instance.Get<DownloadSettingsCommand>().Execute(DeviceId);
            }

            autoDownloadRunning = false;
        }

        /// <summary>
        /// Hides the bar when cleanup is unsupported or the last known status is Stopped, Init or
        /// Canceled. Otherwise it asks the device for a live report. A failed report or Error
        /// status shows the failure text, with the error message when there is one. Otherwise it
        /// shows progress, for example Percentage 42 gives "Cleanup disk running. 42 %".
        /// </summary>
        private async Task UpdateCleanupNotificationBarAsync()
        {
            if (cleanupNotificationUpdateIsRunning)
            {
                return;
            }

            cleanupNotificationUpdateIsRunning = true;

            try
            {
                if (!onlineCapabilityTester.SupportsCleanup())
                {
                    CleanupNotificationText = string.Empty;
                    ShowCleanupNotificationBar = false;
                    return;
                }

                if (CleanupStatus == CleanupStatusOnlineDataEnum.Stopped ||
                    CleanupStatus == CleanupStatusOnlineDataEnum.Init ||
                    CleanupStatus == CleanupStatusOnlineDataEnum.Canceled)
                {
                    CleanupNotificationText = string.Empty;
                    ShowCleanupNotificationBar = false;
                    return;
                }

                var cleanupStatusReport = await RMDeviceService.GetCleanupStatusAsync();
                if (!cleanupStatusReport.IsSuccess || cleanupStatusReport.CurrentCleanupStatus == CleanupStatusOnlineDataEnum.Error)
                {
                    CleanupNotificationText = string.IsNullOrEmpty(cleanupStatusReport.ErrorMessage)
                        ? "Cleanup disk failed."
                        : $"Cleanup disk failed. Error Message: {cleanupStatusReport.ErrorMessage}.";
                }
                else
                {
                    CleanupNotificationText =
                        $"Cleanup disk running. {cleanupStatusReport.Percentage} %";
                }

                ShowCleanupNotificationBar = true;
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not update the cleanup notification.", ex);
            }
            finally
            {
                cleanupNotificationUpdateIsRunning = false;
            }
        }

        /// <summary>
        /// Reports for other devices are ignored. The step name is looked up in the Enums resources
        /// under "StatusReportStep_" plus the step name. A missing key returns null, which shows as
        /// empty in the text. Example: percent 50, step 2 of 4 gives "&lt;ActionType&gt; 50 % -
        /// Step: (2/4) &lt;name&gt;".
        /// </summary>
        private void OnFactoryResetStatusReportReceived(FactoryResetNotificationMessage message)
        {
            if (message == null)
            {
                Log.Error(this, "FactoryResetNotificationMessage is null.");
                return;
            }

            if (message.DeviceId != DeviceId)
            {
                return;
            }

            var statusReportStepName = string.Empty;
            try
            {
                statusReportStepName = Properties.Enums.ResourceManager.GetString("StatusReportStep_" + message.StatusReport.Step.Name);
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not find localization for " + message.StatusReport.Step.Name, ex);
            }

            var text =
                $@"{message.ActionType} {message.StatusReport.Percent} % - Step: ({message.StatusReport.CurrentStep}/{message.StatusReport.TotalSteps}) {statusReportStepName}";

            FactoryResetNotificationText = text;
        }

        /// <summary>
        /// Only returns the license checker's duplicate result for this device; no message box is
        /// shown here.
        /// </summary>
        private bool CheckIfLicenseKeyIsDuplicatedAndShowMessageBoxIfSo()
        {
            if (RmHasDuplicatedLicenseKey())
            {
                return true;
            }

            return false;
        }

        private bool RmHasDuplicatedLicenseKey()
        {
            return licenseChecker.RMHasDuplicatedLicense(DeviceId);
        }

        /// <summary>
        /// Broadcasts a RequestImmediateRefreshMessage carrying this device id to whatever listens
        /// on the messenger.
        /// </summary>
        private void ForceRefresh()
        {
            var message = new RequestImmediateRefreshMessage(DeviceId);
            messenger.Send(message);
        }

        private void RaiseCanExecuteChanged()
        {
            foreach (var c in commands)
            {
                c.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Resets the device fields to an offline, unsynchronized state. CleanupStatus and the
        /// convert bar are left unchanged.
        /// </summary>
        private void ClearData()
        {
            Status = ConnectionStatus.Offline;
            Name = string.Empty;
            WriteFilterIsEnabledCurrentSession = false;
            IsDirty = false;
            LastSynchronizationTime = null;
            IsServiceVersionTooNew = false;
        }

        /// <summary>
        /// Loads the device with its offline and online data. The context is disposed before the
        /// results are applied to properties on the dispatcher. FirstAsync throws when no row has
        /// this id; the catch then logs it and leaves every property as it was.
        /// </summary>
        public async Task RefreshDataAsync()
        {
            try
            {
                DeviceModel deviceModelFromDb = null;
                // The id is copied to a local so the query expression captures a plain value
                // rather than the property.
                var deviceId = DeviceId;

                using (var db = dbProvider.GetDb())
                {
                    deviceModelFromDb = await db.Devices
                        .Include(x => x.OfflineData)
                        .Include(x => x.OnlineData)
                        .FirstAsync(x => x.Id == deviceId);
                }

                dispatcher.BeginInvoke(() =>
                {
                    // The convert bar shows only when both data sets exist, both version strings
                    // parse, the device is online and the online service is newer. Example:
                    // current "2.1.0" and last "2.0.5" give 2.1.0 > 2.0.5, so the bar shows. Equal
                    // versions hide it.
                    if (deviceModelFromDb?.OfflineData != null && deviceModelFromDb?.OnlineData != null &&
                        Version.TryParse(deviceModelFromDb?.OnlineData?.CurrentServiceVersion, out var onlineVersion) &&
                        Version.TryParse(deviceModelFromDb?.OfflineData?.LastServiceVersion, out var offlineVersion) 
                        && deviceModelFromDb.Status == ConnectionStatus.Online 
                        && onlineVersion > offlineVersion)
                    {
                        ShowConvertNotificationBar = true;
                    }
                    else
                    {
                        ShowConvertNotificationBar = false;
                    }

                    // Name, status, dirty flag and sync time come only from a row that has offline
                    // data; without it the fields are reset through ClearData.
                    if (deviceModelFromDb?.OfflineData != null)
                    {
                        Status = deviceModelFromDb.Status;
                        Name = deviceModelFromDb.Name;
                        IsDirty = deviceModelFromDb.OfflineData.IsDirty;
                        LastSynchronizationTime = deviceModelFromDb.OfflineData.LastSynchronizationTime;
                    }
                    else
                    {
                        ClearData();
                    }

                    var currentServiceVersion = string.Empty;
                    var shellVersion = string.Empty;

                    // Without online data, CleanupStatus keeps its previous value; only the
                    // versions and the write filter flag are reset.
                    if (deviceModelFromDb?.OnlineData != null)
                    {
                        currentServiceVersion = deviceModelFromDb?.OnlineData?.CurrentServiceVersion;
                        shellVersion = deviceModelFromDb?.OnlineData?.OnlineData?.ShellVersion;
                        WriteFilterIsEnabledCurrentSession = deviceModelFromDb?.OnlineData?.OnlineData
                            ?.UnifiedWriteFilterOnlineData?.IsEnabledCurrentSession ?? false;
                        CleanupStatus = deviceModelFromDb?.OnlineData?.OnlineData?.CleanupStatus ??
                                        CleanupStatusOnlineDataEnum.Init;
                    }
                    else
                    {
                        currentServiceVersion = string.Empty;
                        shellVersion = string.Empty;
                        WriteFilterIsEnabledCurrentSession = false;
                    }

                    onlineCapabilityTester = new VersionCapabilityTester(currentServiceVersion, shellVersion);
                    // An empty service version counts as compatible, so commands are not blocked
                    // for an unknown version.
                    if (!string.IsNullOrEmpty(currentServiceVersion))
                    {
                        IsServiceVersionTooNew = !VersionCapabilityTester.IsProtocolRevisionCompatible(currentServiceVersion);
                    }
                    else
                    {
                        IsServiceVersionTooNew = false;
                    }

                    // Runs after the new status and sync time are applied, so the download
                    // decision uses the fresh values.
                    InitiateAutoDownload();
                });

                await UpdateCleanupNotificationBarAsync();
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not update online data view.", ex);
            }
        }

        /// <summary>
        /// Does nothing; the data is loaded by RefreshDataAsync.
        /// </summary>
        public void RefreshData()
        {
        }

        /// <summary>
        /// The ?. skips registration when no messenger was supplied. Each handler here has a
        /// matching Unregister call in UnregisterMessages.
        /// </summary>
        public void RegisterMessages()
        {
            messenger?.Register<DbProjectChangedMessage>(this, OnProjectLoadedMessage);
            messenger?.Register<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
            messenger?.Register<FactoryResetNotificationMessage>(this, OnFactoryResetStatusReportReceived);
            messenger?.Register<CurrentUserChangedMessage>(this, OnCurrentUserChangedMessage);
        }

        /// <summary>
        /// Failures are logged and swallowed, so navigating away continues even if unregistering
        /// throws.
        /// </summary>
        public void UnregisterMessages()
        {
            try
            {
                messenger?.Unregister<DbProjectChangedMessage>(this, OnProjectLoadedMessage);
                messenger?.Unregister<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
                messenger?.Unregister<FactoryResetNotificationMessage>(this, OnFactoryResetStatusReportReceived);
                messenger?.Unregister<CurrentUserChangedMessage>(this, OnCurrentUserChangedMessage);
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not unregister messages.", ex);
            }
        }

        /// <summary>
        /// Only Changed messages for this device trigger a reload, which runs on the thread pool.
        /// </summary>
        private void OnDeviceChangedMessage(DbDeviceChangedMessage obj)
        {
            if (obj.DeviceId == DeviceId && obj.DeviceChangeType == DeviceChangeType.Changed)
            {
                Task.Run(RefreshDataAsync);
            }
        }

        /// <summary>
        /// Any project change reloads this device, whatever the message carries.
        /// </summary>
        private void OnProjectLoadedMessage(DbProjectChangedMessage obj)
        {
            Task.Run(RefreshDataAsync);
        }

        /// <summary>
        /// Re-notifies every property so the view re-reads privilege-dependent state for the new
        /// user.
        /// </summary>
        private void OnCurrentUserChangedMessage(CurrentUserChangedMessage obj)
        {
            RaisePropertiesChanged();
        }

        #endregion Functions
    }
}
