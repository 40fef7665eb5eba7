/*
 * Builds and maintains the device tree behind the device-management screen. It has a "Remote
 * Monitors" root that holds device groups and devices, and a "Dynamic Groups" root that holds
 * dynamic groups. OnViewLoaded fetches the view services, creates the two empty roots, registers
 * for messenger messages and then navigates to the root. Groups and devices are loaded from the
 * database when a project-changed message arrives, and device, group and dynamic-group change
 * messages keep the tree matched to the database. Those handlers queue their tree work on the
 * dispatcher. Selecting an item records it in selectedTreeItem, navigates to the item's view and
 * re-queries command availability, and the group and context-menu actions act on that selection by
 * passing its id to commands resolved from IoC.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.CommunicationServices.Services;
using VisuNetCC.Commands;
using VisuNetCC.Commands.DeviceGroup;
using VisuNetCC.Commands.RMDevice;
using VisuNetCC.DataTypes.Tree;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Extensions;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Messages;
using VisuNetCC.Models.Messages;
using VisuNetCC.Views.Device;

namespace VisuNetCC.Views.RMDevices
{
    /// <summary>
    /// DevExpress POCO view model: instances must come from ViewModelSource (see Create), which
    /// generates a proxy that turns the public methods into commands and pairs each with its
    /// matching Can method.
    /// </summary>
    [POCOViewModel]
    public class RmDevicesViewModel : NavigationViewModelBase
    {
        /// <summary>
        /// Guards messagesRegistered so RegisterMessages and UnregisterMessages cannot interleave
        /// and register or unregister handlers twice.
        /// </summary>
        private readonly object                         lockObj = new object();
        /// <summary>
        /// Top-level collection bound to the tree view; after InitTreeRootItems it holds
        /// rootTreeGroup first and dynamicTreeGroup second.
        /// </summary>
        private ObservableCollection<TreeViewRootItem>  treeItems;
        /// <summary>
        /// Root under which static groups and devices are attached; CleanTree sets it to null and
        /// InitTreeRootItems recreates it.
        /// </summary>
        private TreeViewRootItem                        rootTreeGroup;
        /// <summary>
        /// Second root that receives only dynamic groups; it reuses the root's management view
        /// model, so both roots show the same all-devices view.
        /// </summary>
        private TreeViewRootItem                        dynamicTreeGroup;
        /// <summary>
        /// Item last accepted by SelectedTreeItemChanged; every Can method and context-menu action
        /// decides what to do from its runtime type.
        /// </summary>
        private TreeViewItemBase                        selectedTreeItem;
        /// <summary>
        /// Factory taking a device id; Navigate calls it on every device selection, so each
        /// selection replaces the device item's view model with a new one.
        /// </summary>
        private readonly Func<int, DeviceViewModel>     createDeviceViewModel;
        private readonly IMessenger                     messenger;
        private readonly IPrivilegeService              privilegeService;
        private readonly ScanDevicesCommand             scanDevicesCommand;
        private readonly AddDevicesManuallyCommand      addDevicesManuallyCommand;
        /// <summary>
        /// This field and the three dialog and message-box services below are only filled by
        /// PopulateDependencies, so they stay null until OnViewLoaded has run.
        /// </summary>
        private INavigationService                      navigationService;
        private IDialogService                          scanDevicesDialogService;
        private IDialogService                          dialogService;
        private IMessageBoxService                      messageBoxService;
        private readonly IDbProvider                    dbProvider;
        private readonly IDispatcher                    dispatcher;
        /// <summary>
        /// Set by OnViewLoaded and cleared by OnViewUnloaded; a second load without an unload in
        /// between is logged and ignored, so events are not subscribed twice.
        /// </summary>
        private bool                                    alreadyLoaded;
        /// <summary>
        /// True between a successful RegisterMessages and the next UnregisterMessages; read and
        /// written only under lockObj.
        /// </summary>
        private bool                                    messagesRegistered;

        /// <summary>
        /// The constructor is protected, so this is how instances are made; ViewModelSource returns
        /// the generated POCO proxy, not a plain RmDevicesViewModel.
        /// </summary>
        public static RmDevicesViewModel Create()
        {
            return ViewModelSource.Create(() => new RmDevicesViewModel());
        }

        /// <summary>
        /// Resolves the container-provided dependencies up front; the view-bound navigation and
        /// dialog services are fetched later in PopulateDependencies. Only the empty top-level
        /// collection is created here; the roots are not.
        /// </summary>
        protected RmDevicesViewModel()
        {
            treeItems = new ObservableCollection<TreeViewRootItem>();
            messenger = IoC.Instance.Get<IMessenger>();
            createDeviceViewModel = IoC.Instance.Get<Func<int, DeviceViewModel>>();
            privilegeService = IoC.Instance.Get<IPrivilegeService>();
            dbProvider = IoC.Instance.Get<IDbProvider>();
            addDevicesManuallyCommand = IoC.Instance.Get<AddDevicesManuallyCommand>();
            scanDevicesCommand = IoC.Instance.Get<ScanDevicesCommand>();
            dispatcher = IoC.Instance.Get<IDispatcher>();
        }

        /// <summary>
        /// Attaches or moves a device item to match the database: under the TreeViewGroup whose
        /// DeviceGroupId equals the device's ParentGroup.Id, or directly under rootTreeGroup when
        /// the device has no parent group. Assigning Parent is the only step here that places the
        /// item, and CreateAndAddDeviceTreeItem relies on it to insert new items. Example: device 7
        /// with ParentGroup.Id 3 goes under the group item with DeviceGroupId 3.
        /// </summary>
        private void SetTreeDeviceParent(TreeViewRMItem treeDevice)
        {
            DeviceModel device = null;
            using (var db = dbProvider.GetDb())
            {
                // Include loads the ParentGroup navigation property, which is null for a top-level
                // device; First throws if no device has this id, and the exception passes to the
                // caller.
                device = db.Devices
                    .Include(x => x.ParentGroup)
                    .First(x => x.Id == treeDevice.DeviceId);
            }
            if (device == null)
            {
                Log.Error(this, $"Could not find Device inside DB: {treeDevice.DeviceId}");
                return;
            }

            if (device.ParentGroup == null)
            {
                // Parent is reassigned only when it differs, so an item that is already in place
                // is not touched.
                if (treeDevice.Parent != rootTreeGroup)
                {
                    treeDevice.Parent = rootTreeGroup;
                }
            }
            else
            {
                // The matching group item must already be in the tree, otherwise First throws;
                // this is why LoadTreeFromProject adds all groups before any device.
                TreeViewItemBase parentItem = rootTreeGroup.Descendants().First(x => x is TreeViewGroup && ((TreeViewGroup)x).DeviceGroupId == device.ParentGroup.Id);
                if (treeDevice.Parent != parentItem)
                {
                    treeDevice.Parent = parentItem;
                }
            }
        }

        /// <summary>
        /// Does for a static group what SetTreeDeviceParent does for a device: it places the group
        /// item under its parent group's item, or under rootTreeGroup for a top-level group.
        /// </summary>
        private void SetTreeDeviceGroupParent(TreeViewGroup treeDevice)
        {
            DeviceGroupModel deviceGroup = null;
            using (var db = dbProvider.GetDb())
            {
                // Find returns null when no row has this key, which the check below turns into a
                // logged error with no tree change.
                deviceGroup = db.DeviceGroups.Find(treeDevice.DeviceGroupId);
            }
            if (deviceGroup == null)
            {
                Log.Error(this, $"Could not find Device Group inside DB: {treeDevice.DeviceGroupId}");
                return;
            }

            // On a group, ParentGroup is a plain id rather than a navigation property; any value
            // below 1 means top level. Example: ParentGroup 0 places the item under rootTreeGroup,
            // and ParentGroup 4 places it under the group item with DeviceGroupId 4.
            if (deviceGroup.ParentGroup < 1)
            {
                if (treeDevice.Parent != rootTreeGroup)
                {
                    treeDevice.Parent = rootTreeGroup;
                }
            }
            else
            {
                // Searches all descendants of the root, so the parent may sit at any depth; First
                // throws if that parent group's item has not been added yet.
                TreeViewItemBase parentItem = rootTreeGroup.Descendants().First(x => x is TreeViewGroup && ((TreeViewGroup)x).DeviceGroupId == deviceGroup.ParentGroup);
                if (treeDevice.Parent != parentItem)
                {
                    treeDevice.Parent = parentItem;
                }
            }
        }

        /// <summary>
        /// Moves a device in the database to a group, or to the top level when groupId is null. Any
        /// failure, such as an unknown device or group id or a failing save, is caught and logged,
        /// and then no Changed message is sent.
        /// </summary>
        public void ReassignRm(int deviceId, int? groupId)
        {
            try
            {
                using (var db = dbProvider.GetDb())
                {
                    // The parent group is included so the context tracks the current relation
                    // before it is replaced or cleared.
                    var device = db.Devices
                        .Include(x => x.ParentGroup)
                        .First(x => x.Id == deviceId);

                    if (groupId == null)
                    {
                        device.ParentGroup = null;
                    }
                    else
                    {
                        // First throws for an unknown group id; the catch below logs it and the
                        // device keeps its old group.
                        var parentGroup = db.DeviceGroups.First(x => x.Id == groupId);
                        device.ParentGroup = parentGroup;
                    }

                    db.Devices.Update(device);
                    db.SaveChanges();
                }

                // The Changed message is sent only after SaveChanges succeeded. Its handler moves
                // the tree item to match the database.
                messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));
            }
            catch (Exception ex)
            {
                Log.Error(this, $"Could not ReassignRm device {deviceId} int group {groupId}", ex);
            }
        }


        #region Lifetime
        /// <summary>
        /// Start-up order matters here. Services are fetched first because the rest uses
        /// navigationService, and the roots are created before RegisterMessages because every
        /// message handler works on rootTreeGroup or dynamicTreeGroup. Navigation to the root comes
        /// last, once all of this is in place.
        /// </summary>
        [Command]
        public void OnViewLoaded()
        {
            if (alreadyLoaded)
            {
                Log.Error(this, $"The view is already loaded, but tries it again.");
                return;
            }
            else
            {
                alreadyLoaded = true;
            }

            Log.Debug(this, "OnViewLoaded()");
            // The announcement handlers only log the announcing host; they do not change the tree.
            RMShellService.Instance.OnlineAnnouncementReceived += Instance_OnlineAnnouncementReceived;
            RMShellService.Instance.OffineAnnouncementReceived += Instance_OfflineAnnouncementReceived;

            PopulateDependencies();
            EnsureDependenciesAreNotNull();
            InitTreeRootItems();
            RegisterMessages();

            navigationService.CurrentChanged += NavigationService_CurrentChanged;

            // Announcement listening starts only after both handlers are attached, and
            // OnViewUnloaded stops it again.
            RMShellService.Instance.StartAnnouncement();
            // Shows the root's all-devices management view and marks the root as the selection.
            Navigate(rootTreeGroup);
        }

        /// <summary>
        /// Reverses each subscription made in OnViewLoaded and clears alreadyLoaded so the view can
        /// load again. The tree and rootTreeGroup are kept, so on the next load InitTreeRootItems
        /// only reselects the root instead of rebuilding it.
        /// </summary>
        [Command]
        public void OnViewUnloaded()
        {
            Log.Debug(this, "OnViewUnloaded()");
            
            RMShellService.Instance.OnlineAnnouncementReceived -= Instance_OnlineAnnouncementReceived;
            RMShellService.Instance.OffineAnnouncementReceived -= Instance_OfflineAnnouncementReceived;
            RMShellService.Instance.StopAnnouncement();

            navigationService.CurrentChanged -= NavigationService_CurrentChanged;

            UnregisterMessages();
            alreadyLoaded = false;
        }

        /// <summary>
        /// The navigation-pane load and unload commands only log.
        /// </summary>
        [Command]
        public void OnNavViewLoaded()
        {
            Log.Debug(this, "OnNavViewLoaded()");
        }

        [Command]
        public void OnNavViewUnloaded()
        {
            Log.Debug(this, "OnNavViewUnloaded()");
        }

        /// <summary>
        /// Forwards the navigation service's CurrentChanged event as a property-change notification
        /// on this view model.
        /// </summary>
        private void NavigationService_CurrentChanged(object sender, System.EventArgs e)
        {
            this.RaisePropertyChanged();
        }
        #endregion

        #region Navigation and Tree
        /// <summary>
        /// Null items are ignored. Device items get a new DeviceViewModel from the factory each
        /// time, stored on the item before navigating. Groups and roots reuse the view model set
        /// when their item was created. The item itself is passed along with the view and view
        /// model, and this view model is passed as the parent.
        /// </summary>
        private void Navigate(TreeViewItemBase treeItem)
        {
            if (treeItem != null)
            {
                object viewModel = null;

                // Create new DeviceViewModel for every DEVICE.
                if (treeItem is TreeViewRMItem)
                {
                    viewModel = createDeviceViewModel(((TreeViewRMItem)treeItem).DeviceId);
                    treeItem.ViewModel = (ViewModelBase)viewModel;
                }

                navigationService.Navigate(treeItem.View, treeItem.ViewModel, treeItem, this, false);
            }
        }

        /// <summary>
        /// Selects a device by id. It looks at devices directly inside the groups that
        /// rootTreeGroup.GetGroups returns and at devices directly under the first top-level root,
        /// which is rootTreeGroup, and takes the first match. The selection goes through
        /// SelectedTreeItemChanged, so navigation, IsSelected flags and command states all update.
        /// An unknown id does nothing.
        /// </summary>
        private void Navigate(int deviceId)
        {
            var root = TreeItems.FirstOrDefault();
            TreeViewRMItem treeItemToSelect = rootTreeGroup.GetGroups().SelectMany(g => g.GetChildRms()).Union(root.GetChildRms()).FirstOrDefault(ti => ti.DeviceId == deviceId);

            if (treeItemToSelect != null)
            {
                this.SelectedTreeItemChanged(treeItemToSelect);
            }
        }


        /// <summary>
        /// Bound by the view; the setter raises PropertyChanged through SetProperty only when the
        /// collection instance changes.
        /// </summary>
        public ObservableCollection<TreeViewRootItem> TreeItems
        {
            get
            {
                return treeItems;
            }
            set
            {
                this.SetProperty(ref treeItems, value, nameof(TreeItems));
            }
        }

        /// <summary>
        /// Central selection handler, bound from the view and also used by Navigate(int).
        /// </summary>
        [Command]
        public void SelectedTreeItemChanged(TreeViewItemBase treeItem)
        {
            // Reselecting the current item returns early, so a device's view model is not
            // recreated on a repeated click.
            if (selectedTreeItem == treeItem)
                return;

            // Navigation runs before selectedTreeItem changes. Device items get their new
            // DeviceViewModel here, and the device Can methods read that view model afterwards.
            Navigate(treeItem);

            selectedTreeItem = treeItem;
            // Keeps the IsSelected flags in the tree in step with a selection made from code, such
            // as a navigation request.
            ChangeSelectedTreeViewItem(treeItems, selectedTreeItem);

            // These Can methods depend on privileges and on the selected item's type, so the
            // commands are re-queried after every selection change.
            this.RaiseCanExecuteChanged(() => ScanDevices());
            this.RaiseCanExecuteChanged(() => AddDeviceManually());
            this.RaiseCanExecuteChanged(() => AddGroup());
            this.RaiseCanExecuteChanged(() => AddDynamicGroup());
            this.RaiseCanExecuteChanged(() => DeleteGroup());
            this.RaiseCanExecuteChanged(() => EditGroup());

            // For device management context menue
            this.RaisePropertiesChanged();
        }

        /// <summary>
        /// Walks the whole tree depth-first and sets IsSelected to true only on the target; every
        /// other item is cleared. Example: selecting a device inside a group clears the root's flag
        /// set by InitTreeRootItems.
        /// </summary>
        private void ChangeSelectedTreeViewItem(IEnumerable<TreeViewItemBase> topLevel, TreeViewItemBase target)
        {
            foreach (var item in topLevel)
            {
                item.IsSelected = (item == target);
                ChangeSelectedTreeViewItem(item.Items, target);
            }
        }
        #endregion

        #region Device management
        /// <summary>
        /// Passes the scan dialog service to the shared command, which uses it to show its dialog.
        /// </summary>
        [Command]
        public void ScanDevices()
        {
            scanDevicesCommand.Execute(scanDevicesDialogService);
        }

        /// <summary>
        /// Scanning is allowed only with the ManageDevices privilege, whatever item is selected.
        /// </summary>
        public bool CanScanDevices()
        {
            if (!privilegeService.HasPrivilege(Privilege.ManageDevices))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the general dialog service, unlike ScanDevices, which uses its own.
        /// </summary>
        [Command]
        public void AddDeviceManually()
        {
            addDevicesManuallyCommand.Execute(dialogService);
        }

        public bool CanAddDeviceManually()
        {
            if (!privilegeService.HasPrivilege(Privilege.ManageDevices))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The command is resolved from the container on every call rather than stored in a field.
        /// </summary>
        [Command]
        public void AddGroup()
        {
            IoC.Instance.Get<AddDeviceGroupCommand>().Execute();
        }

        public bool CanAddGroup()
        {
            return CanManageDevices();
        }

        /// <summary>
        /// Chooses the delete command that matches the selected item's type and passes the group
        /// id; when neither kind of group is selected, nothing happens.
        /// </summary>
        [Command]
        public void DeleteGroup()
        {
            TreeViewGroup treeGroup = selectedTreeItem as TreeViewGroup;
            if (treeGroup != null)
            {
                IoC.Instance.Get<DeleteDeviceGroupCommand>().Execute(treeGroup.DeviceGroupId);
            }

            TreeViewDynamicGroup treeDynGroup = selectedTreeItem as TreeViewDynamicGroup;
            if(treeDynGroup != null)
            {
                IoC.Instance.Get<DeleteDeviceDynamicGroupCommand>().Execute(treeDynGroup.DeviceGroupId);
            }
        }

        /// <summary>
        /// Needs both the privilege and a selected static or dynamic group; the check is re-run on
        /// every selection change.
        /// </summary>
        public bool CanDeleteGroup()
        {
            return CanManageDevices() && (IsGroupSelected || IsDynamicGroupSelected);
        }

        /// <summary>
        /// Static groups are renamed in place: edit mode is switched on here and committed by
        /// EndTreeViewGroupEditMode. Dynamic groups are edited through their own command.
        /// </summary>
        [Command]
        public void EditGroup()
        {
            if (IsGroupSelected)
            {
                BeginEditGroup();
            }
            else if(IsDynamicGroupSelected)
            {
                BeginEditDynamicGroup();
            }
        }

        public bool CanEditGroup()
        {
            return CanManageDevices() && (IsGroupSelected || IsDynamicGroupSelected);
        }

        [Command]
        public void AddDynamicGroup()
        {
            IoC.Instance.Get<AddDeviceDynamicGroupCommand>().Execute();
        }

        public bool CanAddDynamicGroup()
        {
            return CanManageDevices();
        }

        /// <summary>
        /// Commits an in-place rename. The name typed into the tree item is written to the
        /// database, and then an Edited message is sent; its handler reads the name back from the
        /// database into the item. Items that are not static groups are ignored. There is no catch,
        /// so database exceptions reach the caller, and edit mode has already been switched off by
        /// then.
        /// </summary>
        [Command]
        public void EndTreeViewGroupEditMode()
        {
            var currentItem = selectedTreeItem;

            if (currentItem is TreeViewGroup treeItem)
            {
                treeItem.IsInEditMode = false;
                // update the group name
                using (var db = dbProvider.GetDb())
                {
                    var dbItem = db.DeviceGroups.First(x => x.Id == treeItem.DeviceGroupId);
                    dbItem.Name = treeItem.TreeName;
                    db.DeviceGroups.Update(dbItem);
                    db.SaveChanges();
                }

                messenger.Send(new DbDeviceGroupChangedMessage(treeItem.DeviceGroupId, DeviceGroupChangeType.Edited));
            }
        }
        #endregion

        #region Context menu
        /// <summary>
        /// The device context-menu actions act only when the selected item is a device and pass its
        /// DeviceId to a command resolved from the container.
        /// </summary>
        public virtual void PasteProfile()
        {
            TreeViewRMItem treeItem = selectedTreeItem as TreeViewRMItem;
            if (treeItem != null)
            {
                IoC.Instance.Get<PasteProfileCommand>().Execute(treeItem.DeviceId);
            }
        }

        /// <summary>
        /// Requires data in the custom profile clipboard format and the Configuration privilege;
        /// any exception, including one from clipboard access, makes the answer false instead of
        /// reaching the binding.
        /// </summary>
        public bool CanPasteProfile()
        {
            try
            {
                var isClipbordData = System.Windows.Clipboard.ContainsData("VISUNET_CC_PROFILE_CLIPBOARD_FORMAT");
                var hasPrivilege = privilegeService.HasPrivilege(Privilege.Configuration);
                return isClipbordData && hasPrivilege;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The delete command takes a list of ids, so the single selected device is wrapped in a
        /// one-element list.
        /// </summary>
        public virtual void DeleteDevice()
        {
            TreeViewRMItem treeItem = selectedTreeItem as TreeViewRMItem;
            if (treeItem != null)
            {
                IoC.Instance.Get<DeleteDevicesCommand>().Execute(new List<int>{treeItem.DeviceId});
            }
        }

        /// <summary>
        /// Depends only on the ManageDevices privilege; DeleteDevice itself does nothing when the
        /// selection is not a device.
        /// </summary>
        public virtual bool CanDeleteDevice()
        {
            return CanManageDevices();
        }

        public virtual void RenameRm()
        {
            TreeViewRMItem treeItem = selectedTreeItem as TreeViewRMItem;
            if (treeItem != null)
            {
                IoC.Instance.Get<RenameRmCommand>().Execute(treeItem.DeviceId);
            }
        }

        /// <summary>
        /// Like CanDeleteDevice, only the privilege is checked, and RenameRm ignores non-device
        /// selections.
        /// </summary>
        public virtual bool CanRenameRm()
        {
            return CanManageDevices();
        }

        public virtual void RestartDevice()
        {
            TreeViewRMItem treeItem = selectedTreeItem as TreeViewRMItem;
            if (treeItem != null)
            {
                IoC.Instance.Get<RestartDeviceCommand>().Execute(treeItem.DeviceId);
            }
        }

        /// <summary>
        /// Delegates to the ribbon bar of the device's current DeviceViewModel, which Navigate
        /// stored on the item at selection time. It returns false when no device is selected or the
        /// item's view model is not a DeviceViewModel.
        /// </summary>
        public virtual bool CanRestartDevice()
        {
            TreeViewRMItem treeItem = selectedTreeItem as TreeViewRMItem;
            if (treeItem != null)
            {
                var treeItemViewModel = treeItem?.ViewModel as DeviceViewModel;
                if (treeItemViewModel != null)
                {
                    return treeItemViewModel.DeviceRibbonBarViewModel.CanRestartSingleDevice();
                }
            }

            return false;
        }

        public virtual void ShutdownDevice()
        {
            TreeViewRMItem treeItem = selectedTreeItem as TreeViewRMItem;
            if (treeItem != null)
            {
                IoC.Instance.Get<ShutdownDeviceCommand>().Execute(treeItem.DeviceId);
            }
        }

        /// <summary>
        /// Same pattern as CanRestartDevice, asking the device ribbon bar whether a single-device
        /// shutdown is possible.
        /// </summary>
        public virtual bool CanShutdownDevice()
        {
            TreeViewRMItem treeItem = selectedTreeItem as TreeViewRMItem;
            if (treeItem != null)
            {
                var treeItemViewModel = treeItem?.ViewModel as DeviceViewModel;
                if (treeItemViewModel != null)
                {
                    return treeItemViewModel.DeviceRibbonBarViewModel.CanShutdownSingleDevice();
                }
            }

            return false;
        }

        public virtual void DownloadDeviceData()
        {
            TreeViewRMItem treeItem = selectedTreeItem as TreeViewRMItem;
            if (treeItem != null)
            {
                IoC.Instance.Get<DownloadSettingsCommand>().Execute(treeItem.DeviceId);
            }
        }

        /// <summary>
        /// Same pattern, asking whether a single-device download is possible.
        /// </summary>
        public virtual bool CanDownloadDeviceData()
        {
            TreeViewRMItem treeItem = selectedTreeItem as TreeViewRMItem;
            if (treeItem != null)
            {
                var treeItemViewModel = treeItem?.ViewModel as DeviceViewModel;
                if (treeItemViewModel != null)
                {
                    return treeItemViewModel.DeviceRibbonBarViewModel.CanDownloadSingleDeviceData();
                }
            }

            return false;
        }

        public virtual void UploadSettings()
        {
            TreeViewRMItem treeItem = selectedTreeItem as TreeViewRMItem;
            if (treeItem != null)
            {
                IoC.Instance.Get<UploadSettingsCommand>().Execute(treeItem.DeviceId);
            }
        }

        /// <summary>
        /// Same pattern, asking whether a single-device settings upload is possible.
        /// </summary>
        public virtual bool CanUploadSettings()
        {
            TreeViewRMItem treeItem = selectedTreeItem as TreeViewRMItem;
            if (treeItem != null)
            {
                var treeItemViewModel = treeItem?.ViewModel as DeviceViewModel;
                if (treeItemViewModel != null)
                {
                    return treeItemViewModel.DeviceRibbonBarViewModel.CanUploadSingleSettings();
                }
            }
            return false;
        }

        public virtual void FirmwareUpdate()
        {
            TreeViewRMItem treeItem = selectedTreeItem as TreeViewRMItem;

            if (treeItem != null)
            {
                // The firmware wizard takes a list of ids, so the selected device is passed as a
                // one-element list.
                IoC.Instance.Get<FirmwareUpdateWizardCommand>().Execute(new List<int>{treeItem.DeviceId});
            }
        }

        /// <summary>
        /// Same pattern, asking the ribbon bar whether the firmware update wizard can run.
        /// </summary>
        public virtual bool CanFirmwareUpdate()
        {
            TreeViewRMItem treeItem = selectedTreeItem as TreeViewRMItem;
            if (treeItem != null)
            {
                var treeItemViewModel = treeItem?.ViewModel as DeviceViewModel;
                if (treeItemViewModel != null)
                {
                    return treeItemViewModel.DeviceRibbonBarViewModel.CanFirmwareUpdateWizard();
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a new command for the selected device, with CanEditSystemSettings as its
        /// can-execute check, and runs it with a null parameter.
        /// </summary>
        public virtual void EditSystemSettings()
        {
            TreeViewRMItem treeItem = selectedTreeItem as TreeViewRMItem;
            if (treeItem != null)
            {
                var cmd = new EditSystemSettingsCommand(treeItem.DeviceId, CanEditSystemSettings);
                cmd.Execute(null);
            }
        }

        /// <summary>
        /// Asks the device's offline-data view model whether its own edit command can run; returns
        /// false without a selected device view model.
        /// </summary>
        public virtual bool CanEditSystemSettings()
        {
            TreeViewRMItem treeItem = selectedTreeItem as TreeViewRMItem;
            if (treeItem != null)
            {
                var treeItemViewModel = treeItem?.ViewModel as DeviceViewModel;
                if (treeItemViewModel != null)
                {
                    return treeItemViewModel.OfflineDataViewModel.EditSystemSettingsCommand.CanExecute(null);
                }
            }

            return false;
        }
        #endregion


        #region Announcement
        /// <summary>
        /// The host of the announcing endpoint is only logged; the tree is not changed.
        /// </summary>
        private void Instance_OfflineAnnouncementReceived(object sender, System.ServiceModel.Discovery.AnnouncementEventArgs e)
        {
            string host = e.EndpointDiscoveryMetadata.Address.Uri.Host;
            Log.Debug(this, "RM is going offline: " + host);
        }

        private void Instance_OnlineAnnouncementReceived(object sender, System.ServiceModel.Discovery.AnnouncementEventArgs e)
        {
            string host = e.EndpointDiscoveryMetadata.Address.Uri.Host;
            Log.Debug(this, "RM is going online: " + host);
        }
        #endregion


        #region others
        /// <summary>
        /// Type tests on the current selection, used by the group Can methods and by EditGroup.
        /// </summary>
        private bool IsGroupSelected
        {
            get { return selectedTreeItem is TreeViewGroup; }
        }
        private bool IsDynamicGroupSelected
        {
            get { return selectedTreeItem is TreeViewDynamicGroup; }
        }

        /// <summary>
        /// Direct cast; EditGroup calls this only after IsGroupSelected returned true.
        /// </summary>
        private void BeginEditGroup()
        {
            ((TreeViewGroup)selectedTreeItem).IsInEditMode = true;
        }

        /// <summary>
        /// The cast is safe here for the same reason: EditGroup checks IsDynamicGroupSelected
        /// before calling.
        /// </summary>
        private void BeginEditDynamicGroup()
        {
            var dynamicGroupId = ((TreeViewDynamicGroup)selectedTreeItem).DeviceGroupId;

            IoC.Instance.Get<EditDeviceDynamicGroupCommand>().Execute(dynamicGroupId);
        }

        /// <summary>
        /// The keyed names must match the services registered by the view; the message box service
        /// is looked up without a key.
        /// </summary>
        private void PopulateDependencies()
        {
            navigationService = this.GetService<INavigationService>("devicesNavigationService");
            scanDevicesDialogService = this.GetService<IDialogService>("scanDevicesDialogService");
            dialogService = this.GetService<IDialogService>("dialogService");
            messageBoxService = this.GetService<IMessageBoxService>();
        }

        private void EnsureDependenciesAreNotNull()
        {
        }

        /// <summary>
        /// Navigates to the selected rm item
        /// </summary>
        /// <param name="message">The message holding the device id</param>
        private void OnRmNavigationRequested(RmNavigationRequestedMessage message)
        {
            Navigate(message.DeviceId);
        }

        /// <summary>
        /// Rebuilds nothing itself: on a Loaded or Modified project change it navigates back to the
        /// root; a null message or any other change type is ignored.
        /// </summary>
        private void OnProjectLoaded(DbProjectChangedMessage message)
        {
            if (message != null)
            {
                if (message.ProjectChangeType == ProjectChangeType.Loaded ||
                    message.ProjectChangeType == ProjectChangeType.Modified)
                {
                    Navigate(rootTreeGroup);
                }
            }
        }

        /// <summary>
        /// Shared privilege check behind the group, delete and rename Can methods.
        /// </summary>
        private bool CanManageDevices()
        {
            return privilegeService.HasPrivilege(Privilege.ManageDevices);
        }


        /// <summary>
        /// Creates both roots when rootTreeGroup is null, at first load or after CleanTree, and
        /// otherwise only reselects the existing root. The roots are added in a fixed order: the
        /// static root first, then the dynamic root.
        /// </summary>
        private void InitTreeRootItems()
        {
            if (rootTreeGroup == null)
            {
                // The root gets the all-devices management view model; navigating to the root
                // shows this view.
                rootTreeGroup = new TreeViewRootItem
                {
                    TreeName = "Remote Monitors",
                    View = "DeviceManagementView",
                    ViewModel = ViewModelSource.Create(() => new AllDevicesManagementViewModel())
                };
                TreeItems.Add(rootTreeGroup);

                // this expands the item group inside the tree
                rootTreeGroup.IsSelected = true;
                // Expanding the roots makes their children visible as soon as they are added.
                rootTreeGroup.IsExpanded = true;

                // add dynamic groups
                dynamicTreeGroup = new TreeViewRootItem
                {
                    TreeName = "Dynamic Groups",
                    View = "DeviceManagementView",
                    ViewModel = rootTreeGroup.ViewModel
                };
                // The dynamic root is built in the same branch as the static root, so both are
                // recreated together after CleanTree.
                TreeItems.Add(dynamicTreeGroup);
                dynamicTreeGroup.IsExpanded = true;

            }
            else
            {
                rootTreeGroup.IsSelected = true;
            }
        }

        /// <summary>
        /// Rebuilds the whole tree from the database. If the bulk read fails, the error is logged
        /// and the lists stay empty, so only the two roots are shown. The order is required:
        /// groups, then dynamic groups, then devices, because placing a device looks up its group's
        /// tree item. Each Create call opens its own context and reads its row again by id, so 2
        /// groups and 5 devices cost 7 more reads.
        /// </summary>
        private void LoadTreeFromProject()
        {
            CleanTree();
            InitTreeRootItems();

            // Load devices
            var deviceGroups = new List<DeviceGroupModel>();
            var dynamicDeviceGroups = new List<DeviceDynamicGroupModel>();
            var deviceIds = new List<DeviceModel>();

            try
            {
                using (var db = dbProvider.GetDb())
                {
                    deviceGroups = db.DeviceGroups.ToList();
                    dynamicDeviceGroups = db.DeviceDynamicGroups.ToList(); 
                    deviceIds = db.Devices.ToList();
                }
            }
            catch(Exception ex)
            {
                Log.Error(this,"Could not access db.",ex);
            }

            // Load groups
            if (deviceGroups.Any())
            {
                foreach (var group in deviceGroups)
                {
                    CreateAndAddDeviceGroupTreeItem(group.Id);
                }
            }

            // Load dynamic groups
            if (dynamicDeviceGroups.Any())
            {
                foreach (var group in dynamicDeviceGroups)
                {
                    CreateAndAddDeviceDynamicGroupTreeItem(group.Id);
                }
            }

            // Load devices
            if (deviceIds.Any())
            {
                foreach (var device in deviceIds)
                {
                    CreateAndAddDeviceTreeItem(device.Id);
                }
            }
        }

        /// <summary>
        /// Empties the top-level collection and nulls rootTreeGroup so that the next
        /// InitTreeRootItems rebuilds both roots; dynamicTreeGroup keeps its old instance until
        /// then.
        /// </summary>
        private void CleanTree()
        {
            TreeItems.Clear();
            rootTreeGroup = null;
        }
        #endregion

        #region Device management
        /// <summary>
        /// Builds a device item from the database row and attaches it through SetTreeDeviceParent.
        /// OfflineData is included only to read the dirty flag. A read failure is logged, device
        /// stays null, and the method returns without adding anything. The view model made here is
        /// replaced on the first selection, because Navigate creates a new one.
        /// </summary>
        private void CreateAndAddDeviceTreeItem(int deviceId)
        {
            DeviceModel device = null;
            try
            {
                using (var db = dbProvider.GetDb())
                {
                    device = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);
                }
            }
            catch(Exception ex)
            {
                Log.Error(this,$"Could not find device with the id {deviceId}",ex);
            }

            if (device == null)
            {
                Log.Error(this, $"Could not find device inside db: {deviceId}");
                return;
            }

            var treeDevice = new TreeViewRMItem(device.Id, device.Name)
            {
                View = "DeviceView",
                ViewModel = createDeviceViewModel(deviceId),
                Status = device.Status,
                IsDirty = device?.OfflineData?.IsDirty ?? false
            };

            SetTreeDeviceParent(treeDevice);
        }

        /// <summary>
        /// If the device being removed is the selected one, navigation first goes to its parent so
        /// the removed device's view is not left showing. All matching device items are then
        /// removed from the static tree.
        /// </summary>
        private void RemoveDeviceTreeItem(int deviceId)
        {
            if ((selectedTreeItem as TreeViewRMItem)?.DeviceId == deviceId)
            {
                // navigate before the item gets removed
                if (selectedTreeItem is TreeViewRMItem)
                {
                    Navigate((selectedTreeItem as TreeViewRMItem)?.Parent);
                }
                else
                {
                    Navigate(rootTreeGroup);
                }
            }

            // removes recursive Devices
            RecursiveSearchAndRemoveDeviceInChild(rootTreeGroup.Items, deviceId);
        }

        /// <summary>
        /// Removes every device item with this id, duplicates included, at this level and then
        /// inside each TreeViewGroup below it. The matches are copied into a list before removing,
        /// because Remove changes the collection being searched.
        /// </summary>
        private void RecursiveSearchAndRemoveDeviceInChild(ReadOnlyObservableCollection<TreeViewItemBase> items, int deviceIdToRemove)
        {
            var matchingDevices = items.Where(x => x is TreeViewRMItem).Cast<TreeViewRMItem>().Where(x => x.DeviceId == deviceIdToRemove).ToList();

            int count = matchingDevices.Count;
            for (int i = 0; i < count; i++)
            {
                matchingDevices[i].Remove();
            }

            // Recursion
            foreach (TreeViewItemBase dev in items.Where(x => x is TreeViewGroup))
            {
                RecursiveSearchAndRemoveDeviceInChild(dev.Items, deviceIdToRemove);
            }
        }

        /// <summary>
        /// Searches only the static tree under rootTreeGroup; dynamic groups are not searched.
        /// </summary>
        private TreeViewRMItem GetDeviceInTreeById(int deviceId)
        {
            return RecursiveDeviceSearchInTreeById(rootTreeGroup.Items, deviceId);
        }

        /// <summary>
        /// Checks the items at the current level before descending into groups, in collection
        /// order. It returns the first match, or null when the id is not in any group.
        /// </summary>
        private TreeViewRMItem RecursiveDeviceSearchInTreeById(ReadOnlyObservableCollection<TreeViewItemBase> items, int deviceId)
        {
            var deviceItems = items.Where(x => x is TreeViewRMItem).Cast<TreeViewRMItem>().Where(x => x.DeviceId == deviceId).ToList();

            if (deviceItems.Count > 0)
            {
                return deviceItems[0];
            }
            else
            {
                // Recursion
                foreach (var group in items.Where(x => x is TreeViewGroup))
                {
                    var item = RecursiveDeviceSearchInTreeById(group.Items, deviceId);

                    if (item != null)
                    {
                        return item;
                    }
                }
            }

            // Not found
            return null;
        }

        /// <summary>
        /// Refreshes status, dirty flag and name from the database, and moves the item only when
        /// its current parent no longer matches the device's group there. A missing tree item or
        /// database row is logged and the item is left unchanged.
        /// </summary>
        private void UpdateDeviceTreeItem(int deviceId)
        {
            var treeDevice = GetDeviceInTreeById(deviceId);
            if (treeDevice == null)
            {
                Log.Error(this, $"Could not find Tree Item with the device id {deviceId}");
                return;
            }

            DeviceModel device = null;
            try
            {
                using (var db = dbProvider.GetDb())
                {
                    device = db.Devices.Include(x => x.ParentGroup).Include(x => x.OfflineData).First(x => x.Id == deviceId);
                }
            }
            catch (Exception ex)
            {
                Log.Error(this, $"Could not find device with the id {deviceId}", ex);
                return;
            }

            if (device == null)
            {
                Log.Error(this, $"Could not find device inside the db: {deviceId}");
                return;
            }

            // Writing these properties updates the item in place, so the item keeps its selection
            // and its view model.
            treeDevice.Status = device.Status;
            treeDevice.IsDirty = device?.OfflineData?.IsDirty ?? false;
            treeDevice.TreeName = device.Name;

            // parent TOP_LEVEL and target != TOP_LEVEL
            if (treeDevice.Parent == rootTreeGroup &&
                device.ParentGroup != null)
            {
                // Item under the root, but the database has a group. Example: the database names
                // group 4, so the item moves under group 4.
                SetTreeDeviceParent(treeDevice);
            }
            // parent != TOP_LEVEL && target == TOP_LEVEL
            else if (treeDevice.Parent != rootTreeGroup &&
                      treeDevice.Parent is TreeViewGroup &&
                      device.ParentGroup == null)
            {
                // Item inside a group, but the database has no group, so the item moves back to
                // the root.
                SetTreeDeviceParent(treeDevice);
            }
            // parent != target
            else if (treeDevice.Parent != rootTreeGroup)
            {
                var treeGroup = treeDevice.Parent as TreeViewGroup;
                // Item under group 2 while the database says group 5, so it moves. An item under
                // the root whose device is still ungrouped matches none of these cases and stays
                // put.
                if (treeGroup != null && device.ParentGroup != null && treeGroup.DeviceGroupId != device.ParentGroup.Id)
                {
                    SetTreeDeviceParent(treeDevice);
                }
            }
        }

        /// <summary>
        /// Reads the group by id, builds its tree item with a group management view model, and
        /// attaches it under its parent through SetTreeDeviceGroupParent. An unknown id is logged
        /// and ignored. There is no catch here, so database exceptions reach the caller.
        /// </summary>
        private void CreateAndAddDeviceGroupTreeItem(int deviceGroupId)
        {
            DeviceGroupModel deviceGroup = null;

            using (var db = dbProvider.GetDb())
            {
                deviceGroup = db.DeviceGroups.Find(deviceGroupId);
            }

            if (deviceGroup == null)
            {
                Log.Error(this, $"Could not find device group inside db: {deviceGroupId}");
                return;
            }

            TreeViewGroup treeGroup = new TreeViewGroup(deviceGroup.Id, deviceGroup.Name);

            treeGroup.View = "DeviceManagementView";
            treeGroup.ViewModel = GroupManagementViewModel.Create(deviceGroup.Id);

            SetTreeDeviceGroupParent(treeGroup);
        }

        /// <summary>
        /// If the group being removed is the selected one, navigation goes to its parent, or to the
        /// root when it has none, before the item is taken out of the tree.
        /// </summary>
        private void RemoveDeviceGroupTreeItem(int deviceGroupId)
        {
            if ((selectedTreeItem as TreeViewGroup)?.DeviceGroupId == deviceGroupId)
            {
                // navigate to its parent before the item gets removed
                Navigate(selectedTreeItem.Parent ?? rootTreeGroup);
            }

            // removes recursive Group
            RecursiveSearchAndRemoveDeviceGroupInChild(rootTreeGroup.Items, deviceGroupId);
        }

        /// <summary>
        /// For every group item with this id, the devices directly inside it are set to top level
        /// in the database, one save per device. A Changed message is sent for each, and
        /// OnDeviceChangedMessage queues the matching tree update on the dispatcher. The group item
        /// is then removed, and the search continues into the groups at this level.
        /// </summary>
        private void RecursiveSearchAndRemoveDeviceGroupInChild(ReadOnlyObservableCollection<TreeViewItemBase> items, int deviceGroupIdToRemove)
        {
            var matchingGroups = items.Where(x => x is TreeViewGroup).Cast<TreeViewGroup>().Where(x => x.DeviceGroupId == deviceGroupIdToRemove).ToList();

            // Selected all devices that are inside the group that gets deleted
            int count = matchingGroups.Count;
            for (int i = 0; i < count; i++)
            {
                // Copied to a list first because the group's items may change while devices are
                // reassigned.
                var rmItems = matchingGroups[i].Items.Where(x => x is TreeViewRMItem).Cast<TreeViewRMItem>().ToList();

                for (int j = 0; j < rmItems.Count; j++)
                {
                    using (var db = dbProvider.GetDb())
                    {
                        var rmItem = db.Devices
                                        .Include(x => x.ParentGroup)
                                        .First(x => x.Id == rmItems[j].DeviceId);
                        // Clearing the navigation property makes the device top-level in the
                        // database.
                        rmItem.ParentGroup = null;

                        db.Devices.Update(rmItem);
                        db.SaveChanges();
                    }

                    messenger.Send(new DbDeviceChangedMessage(rmItems[j].DeviceId, DeviceChangeType.Changed, false));
                }

                matchingGroups[i].Remove();
            }

            // recursion
            foreach (var group in items.Where(x => x is TreeViewGroup))
            {
                RecursiveSearchAndRemoveDeviceGroupInChild(group.Items, deviceGroupIdToRemove);
            }
        }

        /// <summary>
        /// Searches only static groups under rootTreeGroup, using the same level-first search as
        /// the device lookup.
        /// </summary>
        private TreeViewGroup GetDeviceGroupInTreeById(int deviceGroupId)
        {
            return RecursiveDeviceGroupSearchInTreeById(rootTreeGroup.Items, deviceGroupId);
        }

        private TreeViewGroup RecursiveDeviceGroupSearchInTreeById(ReadOnlyObservableCollection<TreeViewItemBase> items, int deviceGroupId)
        {
            var groupItems = items.Where(x => x is TreeViewGroup).Cast<TreeViewGroup>().Where(x => x.DeviceGroupId == deviceGroupId).ToList();

            if (groupItems.Count > 0)
            {
                return groupItems[0];
            }
            else
            {
                // Recursion
                foreach (var group in items.Where(x => x is TreeViewGroup))
                {
                    var item = RecursiveDeviceGroupSearchInTreeById(group.Items, deviceGroupId);
                    if (item != null)
                    {
                        return item;
                    }
                }
            }

            // Not found
            return null;
        }

        /// <summary>
        /// Only the name is refreshed from the database; a change of parent group is not applied to
        /// the tree here.
        /// </summary>
        private void UpdateDeviceGroupTreeItem(int deviceGroupId)
        {
            var treeGroup = GetDeviceGroupInTreeById(deviceGroupId);
            if (treeGroup == null)
            {
                Log.Error(this, $"Could not find Tree Item with the group id {deviceGroupId}");
                return;
            }

            DeviceGroupModel deviceGroup = null;

            using (var db = dbProvider.GetDb())
            {
                deviceGroup = db.DeviceGroups.Find(deviceGroupId);
            }

            if (deviceGroup == null)
            {
                Log.Error(this, $"Could not find group inside the db: {deviceGroupId}");
                return;
            }

            treeGroup.TreeName = deviceGroup.Name;
        }

        /// <summary>
        /// Dynamic group items are always attached directly under dynamicTreeGroup, with their own
        /// management view model. An unknown id is logged and ignored.
        /// </summary>
        private void CreateAndAddDeviceDynamicGroupTreeItem(int deviceGroupId)
        {
            DeviceDynamicGroupModel deviceDynGroup = null;

            using (var db = dbProvider.GetDb())
            {
                deviceDynGroup = db.DeviceDynamicGroups.Find(deviceGroupId);
            }

            if (deviceDynGroup == null)
            {
                Log.Error(this, $"Could not find device dynamic group inside db: {deviceGroupId}");
                return;
            }

            TreeViewDynamicGroup treeGroup = new TreeViewDynamicGroup(deviceDynGroup.Id, deviceDynGroup.Name);
            treeGroup.View = "DeviceManagementView";
            treeGroup.ViewModel = DynamicGroupManagementViewModel.Create(deviceDynGroup.Id);
            treeGroup.Parent = dynamicTreeGroup;
        }

        /// <summary>
        /// Searches from the dynamic root and descends only through dynamic group items.
        /// </summary>
        private TreeViewDynamicGroup GetDeviceDynamicGroupInTreeById(int deviceGroupId)
        {
            return RecursiveDeviceDynamicGroupSearchInTreeById(dynamicTreeGroup.Items, deviceGroupId);
        }

        private TreeViewDynamicGroup RecursiveDeviceDynamicGroupSearchInTreeById(ReadOnlyObservableCollection<TreeViewItemBase> items, int deviceGroupId)
        {
            var groupItems = items.Where(x => x is TreeViewDynamicGroup).Cast<TreeViewDynamicGroup>().Where(x => x.DeviceGroupId == deviceGroupId).ToList();

            if (groupItems.Count > 0)
            {
                return groupItems[0];
            }
            else
            {
                // Recursion
                foreach (var group in items.Where(x => x is TreeViewDynamicGroup))
                {
                    var item = RecursiveDeviceDynamicGroupSearchInTreeById(group.Items, deviceGroupId);
                    if (item != null)
                    {
                        return item;
                    }
                }
            }

            // Not found
            return null;
        }

        /// <summary>
        /// Looks only at direct children of the dynamic root and removes every match. The list is
        /// built before removing so the loop does not walk a collection that is changing. Unlike
        /// static group removal, the selection is not moved first.
        /// </summary>
        private void RemoveDeviceDynamicGroupTreeItem(int deviceGroupId)
        {
            var matchingDynamicGroups = dynamicTreeGroup.Items.Where(x => x is TreeViewDynamicGroup).Cast<TreeViewDynamicGroup>().Where(x => x.DeviceGroupId == deviceGroupId).ToList();

            int count = matchingDynamicGroups.Count;
            for (int i = 0; i < count; i++)
            {
                matchingDynamicGroups[i].Remove();
            }
        }

        /// <summary>
        /// Refreshes the name and then asks the group's management view model to refresh itself,
        /// when that view model is of the expected type.
        /// </summary>
        private void UpdateDeviceDynamicGroupTreeItem(int deviceGroupId)
        {
            var treeGroup = GetDeviceDynamicGroupInTreeById(deviceGroupId);
            if (treeGroup == null)
            {
                Log.Error(this, $"Could not find Tree Item with the group id {deviceGroupId}");
                return;
            }

            DeviceDynamicGroupModel deviceGroup = null;

            using (var db = dbProvider.GetDb())
            {
                deviceGroup = db.DeviceDynamicGroups.Find(deviceGroupId);
            }

            if (deviceGroup == null)
            {
                Log.Error(this, $"Could not find group inside the db: {deviceGroupId}");
                return;
            }

            treeGroup.TreeName = deviceGroup.Name;
            var dynamicGroupMgmtViewModel = (treeGroup.ViewModel as DynamicGroupManagementViewModel);
            if (dynamicGroupMgmtViewModel != null) {
                dynamicGroupMgmtViewModel.Refresh();
            }            
        }
        #endregion


        #region Message handling
        /// <summary>
        /// Idempotent: the lock and flag make a second call log an error and return without
        /// registering again. Calls on the messenger are skipped when it is null.
        /// </summary>
        public void RegisterMessages()
        {
            lock (lockObj)
            {
                if (this.messagesRegistered)
                {
                    Log.Error(this, "Messages already registered!");
                    return;
                }

                this.messenger?.Register<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
                this.messenger?.Register<DbDeviceGroupChangedMessage>(this, OnDeviceGroupChangedMessage);
                this.messenger?.Register<DbDeviceDynamicGroupChangedMessage>(this, OnDeviceDynamicGroupChangedMessage);

                this.messenger?.Register<DbProjectChangedMessage>(this, OnProjectLoadedMessage);
                this.messenger?.Register<MonitorServiceRefreshInProgressMessage>(this, OnMonitorServiceRefreshInProgressMessage);


                this.messenger?.Register<RmNavigationRequestedMessage>(this, OnRmNavigationRequested);
                this.messenger?.Register<CurrentUserChangedMessage>(this, OnCurrentUserChangedMessage);


                this.messenger?.Register<NavigateToRootItemMessage>(this, OnNavigateToRootItemMessage);

                messagesRegistered = true;
            }
        }

        /// <summary>
        /// Mirrors RegisterMessages: each handler is unregistered with the same method and
        /// recipient, and a call when nothing is registered only logs.
        /// </summary>
        public void UnregisterMessages()
        {
            lock (lockObj)
            {
                if (!this.messagesRegistered)
                {
                    Log.Error(this, "No Messages registered!");
                    return;
                }

                this.messenger?.Unregister<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
                this.messenger?.Unregister<DbDeviceGroupChangedMessage>(this, OnDeviceGroupChangedMessage);
                this.messenger?.Unregister<DbDeviceDynamicGroupChangedMessage>(this, OnDeviceDynamicGroupChangedMessage);

                this.messenger?.Unregister<DbProjectChangedMessage>(this, OnProjectLoadedMessage);
                this.messenger?.Unregister<MonitorServiceRefreshInProgressMessage>(this, OnMonitorServiceRefreshInProgressMessage);


                this.messenger?.Unregister<RmNavigationRequestedMessage>(this, OnRmNavigationRequested);
                this.messenger?.Unregister<CurrentUserChangedMessage>(this, OnCurrentUserChangedMessage);


                this.messenger?.Unregister<NavigateToRootItemMessage>(this, OnNavigateToRootItemMessage);

                messagesRegistered = false;
            }
        }

        /// <summary>
        /// Queued on the dispatcher like the other tree work. rootTreeGroup stays null until
        /// InitTreeRootItems has run, so the check avoids navigating before the view has loaded.
        /// </summary>
        private void OnNavigateToRootItemMessage(NavigateToRootItemMessage obj)
        {
            dispatcher.BeginInvoke(() =>
            {
                if (rootTreeGroup != null)
                {
                    Navigate(rootTreeGroup);
                }
            });
        }

        /// <summary>
        /// Any project change, of whatever type, clears and rebuilds the whole tree on the
        /// dispatcher and then shows the root.
        /// </summary>
        private void OnProjectLoadedMessage(DbProjectChangedMessage obj)
        {
            dispatcher.BeginInvoke(() =>
            {
                CleanTree();
                LoadTreeFromProject();
                Navigate(rootTreeGroup);
            });
        }

        private void OnDeviceChangedMessage(DbDeviceChangedMessage message)
        {
            // Messenger messages may arrive on other threads, so tree changes are queued to the
            // dispatcher thread, where the bound collections live.
            dispatcher.BeginInvoke(() =>
            {
                // A new device is read from the database and placed under its group.
                if (message.DeviceChangeType == DeviceChangeType.Added)
                {
                    CreateAndAddDeviceTreeItem(message.DeviceId);
                }
                else if (message.DeviceChangeType == DeviceChangeType.Deleted)
                {
                    RemoveDeviceTreeItem(message.DeviceId);
                }
                else if (message.DeviceChangeType == DeviceChangeType.Changed || message.DeviceChangeType == DeviceChangeType.OnlineDataChanged)
                {
                    // Online-data changes go through the same update as other changes, so status
                    // and dirty flag are refreshed; change types not listed here are ignored.
                    UpdateDeviceTreeItem(message.DeviceId);
                }
            });
        }

        /// <summary>
        /// Static group messages are queued on the dispatcher; Added builds the item, Deleted
        /// removes it along with its device assignments, and Edited refreshes the name.
        /// </summary>
        private void OnDeviceGroupChangedMessage(DbDeviceGroupChangedMessage message)
        {
            dispatcher.BeginInvoke(() =>
            {
                if (message.DeviceGroupChangeType == DeviceGroupChangeType.Added)
                {
                    CreateAndAddDeviceGroupTreeItem(message.DeviceGroupId);
                }
                else if (message.DeviceGroupChangeType == DeviceGroupChangeType.Deleted)
                {
                    RemoveDeviceGroupTreeItem(message.DeviceGroupId);
                }
                else if (message.DeviceGroupChangeType == DeviceGroupChangeType.Edited)
                {
                    UpdateDeviceGroupTreeItem(message.DeviceGroupId);
                }
            });
        }

        /// <summary>
        /// Dynamic group messages follow the same scheme, but act only on the dynamic root.
        /// </summary>
        private void OnDeviceDynamicGroupChangedMessage(DbDeviceDynamicGroupChangedMessage message)
        {
            dispatcher.BeginInvoke(() =>
            {
                if (message.DeviceGroupChangeType == DeviceGroupChangeType.Added)
                {
                    CreateAndAddDeviceDynamicGroupTreeItem(message.DeviceGroupId);
                }
                else if (message.DeviceGroupChangeType == DeviceGroupChangeType.Deleted)
                {
                    RemoveDeviceDynamicGroupTreeItem(message.DeviceGroupId);
                }
                else if (message.DeviceGroupChangeType == DeviceGroupChangeType.Edited)
                {
                    UpdateDeviceDynamicGroupTreeItem(message.DeviceGroupId);
                }
            });
        }

        private void OnMonitorServiceRefreshInProgressMessage(MonitorServiceRefreshInProgressMessage message)
        {
            // Unlike the other handlers, this one uses a blocking Invoke, so the sender waits
            // until the flag is set; it is skipped when there is no dispatcher.
            dispatcher?.Invoke(() =>
            {
                var device = GetDeviceInTreeById(message.DeviceId);
                // A device without a tree item is ignored without logging.
                if (device == null)
                {
                    return;
                }

                device.RefreshInProgress = message.IsRefreshInProgress;
            });
        }

        /// <summary>
        /// Raises change notification for all properties so the view re-reads values that depend on
        /// the new user's privileges.
        /// </summary>
        private void OnCurrentUserChangedMessage(CurrentUserChangedMessage obj)
        {
            this.RaisePropertiesChanged();
        }

        #endregion

    }

}
