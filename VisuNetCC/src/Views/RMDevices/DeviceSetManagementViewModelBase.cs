/*
 * Keeps the observable list of remote devices that tile and table views show, filtered by the
 * subclass predicate and sorted by Name, and offers commands that act on the devices currently
 * selected. The constructor resolves its services from IoC, wraps the device list in a collection
 * view, loads device groups and registers messenger handlers. Navigating to the view reloads
 * device ids from the database on a background task, then rebuilds the items on the dispatcher.
 * Database messages add, remove or update single items, while a project load or change rebuilds
 * them all and a group change reloads the groups. Table selection is written into each item's
 * IsSelected flag, and SelectedDevices is rebuilt from those flags on every read.
 */
#region

using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.WindowsUI.Navigation;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using VisuNetCC.Commands;
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.DataTypes.GroupItems;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Messages;
using VisuNetCC.Interfaces;
using VisuNetCC.Models.Messages;
using VisuNetCC.Views.RMDevices.DataTypes;

#endregion

namespace VisuNetCC.Views.RMDevices;

/// <summary>
/// Subclasses decide which devices appear by implementing ShouldIncludeRmDevice(DeviceItem);
/// everything else lives in this base.
/// </summary>
public abstract class DeviceSetManagementViewModelBase : NavigationViewModelBase, IDeviceSetManagementViewModel, INavigationAware, IDisposable {
    /// <summary>
    /// Guards messagesRegistered so that racing register and unregister calls cannot add or drop
    /// handlers twice.
    /// </summary>
    private readonly object lockObj = new();

    // ReSharper disable once CollectionNeverQueried.Local
    private readonly ObservableCollection<DeviceItem> selectedDevices = new();

    private RmDevicesViewMode viewMode;
    private IDeviceItemFactory deviceItemFactory;
    private IDbProjectService dbProjectService;
    private AddDevicesManuallyCommand addDevicesManuallyCommand;
    private ScanDevicesCommand scanDevicesCommand;
    private IPrivilegeService privilegeService;
    /// <summary>
    /// Set by RegisterMessages and cleared by UnregisterMessages; the constructor registers, so a
    /// later load re-registers only after an unload.
    /// </summary>
    private bool messagesRegistered;
    protected IDispatcher dispatcher;
    private DeleteDevicesCommand deleteDevicesCommand;
    private BroadcastMessageCommand broadcastMessageCommand;
    /// <summary>
    /// Source of the RMDevices view; the message handlers and CreateRmDevicesAsync change it on the
    /// dispatcher.
    /// </summary>
    protected readonly ObservableCollection<DeviceItem> AllRmDevices;
    protected IMessenger Messenger;
    /// <summary>
    /// Resolved from IoC separately from the privilegeService field; the Can methods read one or
    /// the other.
    /// </summary>
    protected IPrivilegeService PrivilegeService;
    protected IDialogService DialogService;

    /// <summary>
    /// PopulateDependencies must run first, because RefreshData needs DbProvider and dispatcher and
    /// RegisterMessages needs Messenger.
    /// </summary>
    protected DeviceSetManagementViewModelBase() {
        PopulateDependencies();
        EnsureDependenciesNotNull();
        AllRmDevices = new ObservableCollection<DeviceItem>();
        // GetDefaultView returns the shared default view of this collection, so the filter and
        // sort set here apply to any binding to AllRmDevices.
        RMDevices = CollectionViewSource.GetDefaultView(AllRmDevices);
        // Items that are not DeviceItem are filtered out by the object overload before the
        // subclass predicate runs.
        RMDevices.Filter = ShouldIncludeRmDevice;
        RMDevices.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
        Groups = new ObservableCollection<GroupItem>();
        ViewMode = RmDevicesViewMode.TileMode;
        DeleteDevicesCommand = new DelegateCommand(DeleteDeviceExecute, DeleteDeviceCanExecute);
        EnterPasswordCommand = new AsyncCommand<DeviceItem>(EnterPasswordExecuteAsync, EnterPasswordCanExecute);
        ScanCommand = new DelegateCommand(ScanExecute, ScanExecuteCanExecute);
        AddManualCommand = new DelegateCommand(AddManualExecute, AddManualCanExecute);
        OnViewLoadedCommand = new DelegateCommand(OnViewLoadedExecute);
        OnViewUnloadedCommand = new DelegateCommand(OnViewUnloadedExecute);
        // Raised on every add, remove or clear, so bindings to AllRmDevicesIsEmpty stay current.
        AllRmDevices.CollectionChanged += (s, e) => { RaisePropertyChanged(nameof(AllRmDevicesIsEmpty)); };
        // Each change to the table selection is copied into the items' IsSelected flags.
        SelectedDevicesInTable.CollectionChanged += (s, e) => { UpdateSelectedDevicesInTable(); };
        RefreshData();
        RegisterMessages();
    }

    protected IDbProvider DbProvider { get; set; }

    public ObservableCollection<DeviceItem> SelectedDevicesInTable { get; } = new();

    /// <summary>
    /// Clears every flag, then sets the flags of the table selection, so items dropped from it turn
    /// unselected; with devices A to E and table selection {A, C}, only A and C end up selected. It
    /// then notifies SelectedDevices so bindings read it again.
    /// </summary>
    public void UpdateSelectedDevicesInTable() {
        AllRmDevices.ForEach(x => { x.IsSelected = false; });
        SelectedDevicesInTable.ForEach(x => { x.IsSelected = true; });

        RaisePropertyChanged(nameof(SelectedDevices));
    }

    public ICollectionView RMDevices { get; }
    public ObservableCollection<GroupItem> Groups { get; }

    /// <summary>
    /// Rebuilt from IsSelected on each get, in AllRmDevices order rather than the sorted view
    /// order.
    /// </summary>
    public ObservableCollection<DeviceItem> SelectedDevices {
        get {
            selectedDevices.Clear();

            AllRmDevices.Where(x => x.IsSelected).ForEach(x => { selectedDevices.Add(x); });

            return selectedDevices;
        }
    }

    public bool AllRmDevicesIsEmpty => AllRmDevices.Count == 0;

    public bool CanAssignRmsToGroups => PrivilegeService.HasPrivilege(Privilege.ManageDevices);

    public RmDevicesViewMode ViewMode {
        get => viewMode;
        set => SetProperty(ref viewMode, value);
    }

    public ICommand DeleteDevicesCommand { get; }

    public ICommand<DeviceItem> EnterPasswordCommand { get; }

    public ICommand ScanCommand { get; }

    public ICommand AddManualCommand { get; }

    public bool IsDebugMode => false;

    public ICommand OnViewLoadedCommand { get; set; }

    public ICommand OnViewUnloadedCommand { get; set; }

    /// <summary>
    /// Registers only when no handlers are registered, which avoids the error log RegisterMessages
    /// writes on the first load after construction.
    /// </summary>
    public virtual void OnViewLoadedExecute() {
        Log.Debug(this, nameof(OnViewLoadedExecute));

        if (!messagesRegistered) {
            RegisterMessages();
        }
    }

    /// <summary>
    /// If handlers were already removed, for example by Dispose, UnregisterMessages logs an error
    /// and does nothing.
    /// </summary>
    public virtual void OnViewUnloadedExecute() {
        Log.Debug(this, nameof(OnViewUnloadedExecute));

        UnregisterMessages();
    }

    /// <summary>
    /// Checks the privilege and selection again, because the method can be called directly as well
    /// as through the command.
    /// </summary>
    public void DeleteDeviceExecute() {
        if (!DeleteDeviceCanExecute()) {
            return;
        }

        var rmIds = GetSelectedRms();
        deleteDevicesCommand.Execute(rmIds);
    }

    /// <summary>
    /// Reading SelectedDevices here rebuilds the shared buffer as a side effect.
    /// </summary>
    public bool DeleteDeviceCanExecute() => SelectedDevices.Count > 0 && PrivilegeService.HasPrivilege(Privilege.ManageDevices);

    /// <summary>
    /// Uses device.DeviceId directly; EnterPasswordCanExecute rejects a null device.
    /// </summary>
    public async Task EnterPasswordExecuteAsync(DeviceItem device) {
        var openEnterPasswordDialogCommand = new OpenEnterPasswordDialogCommand(DialogService, DbProvider);
        await openEnterPasswordDialogCommand.ExecuteAsync(device.DeviceId);
    }

    public bool EnterPasswordCanExecute(DeviceItem device) => device != null;

    public bool AddManualCanExecute() => privilegeService.HasPrivilege(Privilege.ManageDevices);

    public void AddManualExecute() {
        addDevicesManuallyCommand.Execute(DialogService);
    }

    public bool ScanExecuteCanExecute() => privilegeService.HasPrivilege(Privilege.ManageDevices);

    public void ScanExecute() {
        // Uses a dialog service looked up by key, not the injected DialogService that
        // AddManualExecute passes on.
        var dialogService = GetService<IDialogService>("scanDevicesDialogService");

        scanDevicesCommand.Execute(dialogService);
    }

    /// <summary>
    /// Starts the reload on the thread pool and returns before any item exists; database errors are
    /// caught and logged inside CreateRmDevicesAsync.
    /// </summary>
    public void NavigatedTo(NavigationEventArgs e) {
        EnsureDependenciesNotNull();

        // ReSharper disable once AsyncVoidLambda
        // ReSharper disable once MethodHasAsyncOverload
        Task.Run(async () => { await CreateRmDevicesAsync(); });
    }

    public void NavigatedFrom(NavigationEventArgs e) {
    }

    public void NavigatingFrom(NavigatingEventArgs e) {
    }

    private void RemoveAllDevices() {
        AllRmDevices.Clear();
    }

    private bool ShouldIncludeRmDevice(object rm) => rm is DeviceItem deviceItem && ShouldIncludeRmDevice(deviceItem);

    protected abstract bool ShouldIncludeRmDevice(DeviceItem rm);

    private void OnUserChanged(DbUserChangedMessage message) {
        RaisePropertyChanged();
    }

    /// <summary>
    /// ToArray takes a snapshot, so selection changes made after the call do not alter the ids
    /// handed to a command.
    /// </summary>
    private IList<int> GetSelectedRms() => SelectedDevices.Select(rm => rm.DeviceId).ToArray();

    /// <summary>
    /// The wizard methods share one pattern: check the matching Can method, snapshot the selected
    /// ids, resolve the command from IoC at call time, and pass it a List copy.
    /// </summary>
    [Command]
    public void FirmwareUpdateWizard() {
        if (!CanFirmwareUpdateWizard()) {
            return;
        }

        var selectedRms = GetSelectedRms();

        IoC.Instance.Get<FirmwareUpdateWizardCommand>().Execute(selectedRms.ToList());
    }

    public bool CanFirmwareUpdateWizard() {
        return PrivilegeService.HasPrivilege(Privilege.FirmwareUpdate);
    }

    [Command]
    public void RestartWizard() {
        if (!CanRestartWizard()) {
            return;
        }

        var selectedRms = GetSelectedRms();

        IoC.Instance.Get<RestartWizardCommand>().Execute(selectedRms.ToList());
    }

    public bool CanRestartWizard() {
        return PrivilegeService.HasPrivilege(Privilege.ShutdownDevice);
    }

    [Command]
    public void ApplyImageWizard() {
        if (!CanApplyImageWizard()) {
            return;
        }

        var selectedRms = GetSelectedRms();

        IoC.Instance.Get<ApplyImageWizardCommand>().Execute(selectedRms.ToList());
    }

    public bool CanApplyImageWizard() {
        return PrivilegeService.HasPrivilege(Privilege.ShutdownDevice);
    }

    [Command]
    public void CaptureImageWizard() {
        if (!CanCaptureImageWizard()) {
            return;
        }

        var selectedRms = GetSelectedRms();

        IoC.Instance.Get<CaptureImageWizardCommand>().Execute(selectedRms.ToList());
    }

    public bool CanCaptureImageWizard() {
        return PrivilegeService.HasPrivilege(Privilege.ShutdownDevice);
    }

    [Command]
    public void ShutdownWizard() {
        if (!CanShutdownWizard()) {
            return;
        }

        var selectedRms = GetSelectedRms();

        IoC.Instance.Get<ShutdownWizardCommand>().Execute(selectedRms.ToList());
    }

    public bool CanShutdownWizard() {
        return PrivilegeService.HasPrivilege(Privilege.ShutdownDevice);
    }

    /// <summary>
    /// Passes the id array itself rather than a List copy.
    /// </summary>
    [Command]
    public void BroadcastMessage() { broadcastMessageCommand.Execute(GetSelectedRms()); }

    /// <summary>
    /// Besides the privilege, at least one selected device must report Online; with no selection
    /// this is false.
    /// </summary>
    public bool CanBroadcastMessage() => PrivilegeService.HasPrivilege(Privilege.ShutdownDevice) && SelectedDevices.Any(rmmi => rmmi.OnlineStatus == ConnectionStatus.Online);

    [Command]
    public void DownloadWizard() {
        if (!CanDownloadWizard()) {
            return;
        }

        var selectedRms = GetSelectedRms();

        IoC.Instance.Get<DownloadWizardCommand>().Execute(selectedRms.ToList());
    }

    /// <summary>
    /// Gated on whether a project is loaded, not on a privilege.
    /// </summary>
    public bool CanDownloadWizard() {
        return dbProjectService.IsProjectLoaded;
    }

    [Command]
    public void UploadWizard() {
        if (!CanUploadWizard()) {
            return;
        }

        var selectedRms = GetSelectedRms();

        IoC.Instance.Get<UploadWizardCommand>().Execute(selectedRms.ToList());
    }

    public bool CanUploadWizard() {
        return PrivilegeService.HasPrivilege(Privilege.ReadWriteDevices);
    }

    [Command]
    public void CleanupWizard() {
        if (!CanCleanupWizard()) {
            return;
        }

        var selectedRms = GetSelectedRms();

        IoC.Instance.Get<CleanupWizardCommand>().Execute(selectedRms.ToList());
    }

    public bool CanCleanupWizard() {
        return PrivilegeService.HasPrivilege(Privilege.ShutdownDevice);
    }

    [Command]
    public void ThemeWizard() {
        if (!CanThemeWizard()) {
            return;
        }

        var selectedRms = GetSelectedRms();

        IoC.Instance.Get<ThemeWizardCommand>().Execute(selectedRms.ToList());
    }

    public bool CanThemeWizard() {
        return PrivilegeService.HasPrivilege(Privilege.ReadWriteDevices);
    }

    [Command]
    public void RfidConfigurationWizard() {
        var selectedRms = GetSelectedRms();

        IoC.Instance.Get<RfidConfigurationCommand>().Execute(selectedRms.ToList());
    }

    public bool CanRfidConfigurationWizard() {
        return PrivilegeService.HasPrivilege(Privilege.ReadWriteDevices);
    }

    /// <summary>
    /// A null device is ignored; otherwise only the device id is sent, and handling the navigation
    /// is left to whoever receives the message.
    /// </summary>
    [Command]
    public void NavigateToRm(DeviceItem device) {
        if (device == null)
            return;

        var message = new RmNavigationRequestedMessage {
            DeviceId = device.DeviceId,
        };

        Messenger.Send(message);
    }

    private void PopulateDependencies() {
        Messenger = IoC.Instance.Get<IMessenger>();
        PrivilegeService = IoC.Instance.Get<IPrivilegeService>();
        DialogService = IoC.Instance.Get<IDialogService>();

        DbProvider = IoC.Instance.Get<IDbProvider>();

        deviceItemFactory = IoC.Instance.Get<IDeviceItemFactory>();
        dispatcher = IoC.Instance.Get<IDispatcher>();
        dbProjectService = IoC.Instance.Get<IDbProjectService>();
        privilegeService = IoC.Instance.Get<IPrivilegeService>();
        deleteDevicesCommand = IoC.Instance.Get<DeleteDevicesCommand>();
        broadcastMessageCommand = IoC.Instance.Get<BroadcastMessageCommand>();
        addDevicesManuallyCommand = IoC.Instance.Get<AddDevicesManuallyCommand>();
        scanDevicesCommand = IoC.Instance.Get<ScanDevicesCommand>();
    }

    private void EnsureDependenciesNotNull() {
    }

    /// <summary>
    /// Copies, by reflection, each readable property of T onto the writable property of TU with the
    /// same name, using the compile-time types T and TU. Source properties with no match are
    /// skipped, and a type mismatch makes SetValue throw, which the caller catches.
    /// </summary>
    private void CopyPropertiesTo<T, TU>(T source, TU dest) {
        var sourceProps = typeof(T).GetProperties().Where(x => x.CanRead).ToList();
        var destProps = typeof(TU).GetProperties().Where(x => x.CanWrite).ToList();

        foreach (var sourceProp in sourceProps) {
            if (!destProps.Any(x => x.Name == sourceProp.Name)) {
                continue;
            }

            var p = destProps.First(x => x.Name == sourceProp.Name);

            if (p.CanWrite) {
                p.SetValue(dest, sourceProp.GetValue(source, null), null);
            }
        }
    }

    /// <summary>
    /// Queries only device ids off the UI thread, then clears and rebuilds the items on the
    /// dispatcher. If the query fails the id list stays empty, so the view is emptied.
    /// </summary>
    private async Task CreateRmDevicesAsync() {
        Log.Debug(this, "CreateRMDevices");

        var allDeviceIdsFromDb = new List<int>();

        // fetching device ids
        try {
            using (var db = DbProvider.GetDb()) {
                allDeviceIdsFromDb = await db.Devices.Select(x => x.Id).ToListAsync();
            }
        } catch (Exception ex) {
            Log.Error(this, "Could not access db.", ex);
        }

        // The collection behind the bound view is changed only inside this dispatcher call.
        dispatcher.BeginInvoke(() => {
            AllRmDevices.Clear();

            foreach (var device in allDeviceIdsFromDb) {
                CreateAndAddDeviceTreeItem(device);
            }

            RaisePropertiesChanged();
        });
    }

    /// <summary>
    /// A failure in the factory is logged and that device is skipped, so one bad device does not
    /// stop the rebuild loop.
    /// </summary>
    private void CreateAndAddDeviceTreeItem(int deviceId) {
        try {
            var rmItem = deviceItemFactory.CreateItem<DeviceItem>(deviceId);

            AllRmDevices.Add(rmItem);
        } catch (Exception ex) {
            Log.Error(this, $"Could not create device item due to a exception. Device: {deviceId}", ex);
        }
    }

    /// <summary>
    /// First throws when no item has the id; the exception is logged and nothing is removed.
    /// </summary>
    private void RemoveDeviceItem(int deviceId) {
        try {
            var rmfToRemove = AllRmDevices.First(x => x.DeviceId == deviceId);

            AllRmDevices.Remove(rmfToRemove);
        } catch (Exception ex) {
            Log.Error(this, $"Could not remove device item due to a exception. Device: {deviceId}", ex);
        }
    }

    /// <summary>
    /// Keeps the existing instance so bindings and selection survive: it builds a fresh item and
    /// copies its properties onto the old one. Ids not in the list are ignored, since Added
    /// messages create items.
    /// </summary>
    private void UpdateDeviceItem(int deviceId) {
        try {
            if (AllRmDevices.All(x => x.DeviceId != deviceId)) {
                return;
            }

            var oldRmItem = AllRmDevices.First(x => x.DeviceId == deviceId);
            var rmItem = deviceItemFactory.CreateItem<DeviceItem>(deviceId);

            // Set before the copy, so copying IsSelected writes the old value back instead of the
            // new item's default.
            rmItem.IsSelected = oldRmItem.IsSelected;
            CopyPropertiesTo(rmItem, oldRmItem);
        } catch (Exception ex) {
            Log.Error(this, $"Could not update device item due to a exception. Device: {deviceId}", ex);
        }
    }

    /// <summary>
    /// If the query throws, Groups is left as it was, because Clear runs only after the query
    /// succeeds.
    /// </summary>
    public void RefreshData() {
        try {
            var modelGroups = new List<DeviceGroupModel>();

            using (var db = DbProvider.GetDb()) {
                modelGroups = db.DeviceGroups.ToList();
            }

            Groups.Clear();

            foreach (var group in modelGroups) {
                Groups.Add(new GroupItem {
                    GroupId = group.Id,
                    GroupName = group.Name,
                });
            }

            dispatcher.BeginInvoke(() => { RaisePropertyChanged(); });
        } catch (Exception ex) {
            Log.Error(this, "Could not refresh Table/Tile view.", ex);
        }
    }

    /// <summary>
    /// A second call while registered logs an error and returns, so no handler is added twice.
    /// </summary>
    public void RegisterMessages() {
        lock (lockObj) {
            if (messagesRegistered) {
                Log.Error(this, "Messages already registered!");

                return;
            }

            // With a null Messenger nothing is registered, yet the flag is still set to true.
            Messenger?.Register<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
            Messenger?.Register<DbProjectChangedMessage>(this, OnProjectLoadedMessage);
            Messenger?.Register<DbUserChangedMessage>(this, OnUserChanged);
            Messenger?.Register<MonitorServiceRefreshInProgressMessage>(this, OnMonitorServiceRefreshInProgressMessage);
            Messenger?.Register<DbDeviceGroupChangedMessage>(this, OnDbDeviceGroupChangedMessage);

            messagesRegistered = true;
        }
    }

    /// <summary>
    /// Mirror of RegisterMessages: it removes the same five handlers and clears the flag.
    /// </summary>
    public void UnregisterMessages() {
        lock (lockObj) {
            if (!messagesRegistered) {
                Log.Error(this, "No Messages registered!");

                return;
            }

            Messenger?.Unregister<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
            Messenger?.Unregister<DbProjectChangedMessage>(this, OnProjectLoadedMessage);
            Messenger?.Unregister<DbUserChangedMessage>(this, OnUserChanged);
            Messenger?.Unregister<MonitorServiceRefreshInProgressMessage>(this, OnMonitorServiceRefreshInProgressMessage);
            Messenger?.Unregister<DbDeviceGroupChangedMessage>(this, OnDbDeviceGroupChangedMessage);

            messagesRegistered = false;
        }
    }

    private void OnDbDeviceGroupChangedMessage(DbDeviceGroupChangedMessage obj) {
        RefreshData();
    }

    /// <summary>
    /// Only Loaded and Modified trigger a full rebuild on the thread pool; other change types and a
    /// null message are ignored.
    /// </summary>
    private void OnProjectLoadedMessage(DbProjectChangedMessage obj) {
        if (obj?.ProjectChangeType == ProjectChangeType.Loaded || obj?.ProjectChangeType == ProjectChangeType.Modified) {
            // ReSharper disable once MethodHasAsyncOverload
            // ReSharper disable once AsyncVoidLambda
            Task.Run(CreateRmDevicesAsync);
        }
    }

    private void OnDeviceChangedMessage(DbDeviceChangedMessage message) {
        // Posts the change to the dispatcher, so the sender does not wait; change types not listed
        // fall through with no effect.
        dispatcher.BeginInvoke(() => {
            switch (message.DeviceChangeType) {
                case DeviceChangeType.Added:
                    CreateAndAddDeviceTreeItem(message.DeviceId);
                    break;
                case DeviceChangeType.Deleted:
                    RemoveDeviceItem(message.DeviceId);
                    break;
                case DeviceChangeType.Changed:
                // Data changes and online-status changes both go through UpdateDeviceItem.
                case DeviceChangeType.OnlineDataChanged:
                    UpdateDeviceItem(message.DeviceId);
                    break;
            }
        });
    }

    private void OnMonitorServiceRefreshInProgressMessage(MonitorServiceRefreshInProgressMessage message) {
        // Invoke blocks the sender until the flag is set; with no dispatcher the message is
        // dropped, and ids not in the list are ignored.
        dispatcher?.Invoke(() => {
            if (AllRmDevices.Any(x => x.DeviceId == message.DeviceId)) {
                var rmItem = AllRmDevices.First(x => x.DeviceId == message.DeviceId);

                rmItem.RefreshInProgress = message.IsRefreshInProgress;
            }
        });
    }

    /// <summary>
    /// If an unload already unregistered the handlers, this call only logs an error.
    /// </summary>
    public virtual void Dispose() {
        UnregisterMessages();
    }
}
