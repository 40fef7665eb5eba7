/*
 * Lets the user pick which online devices receive the golden master's configuration in the clone
 * wizard, and on Next turns that pick into cloned device configurations held in the shared
 * CloneDeviceModel. OnLoaded takes the model from the parent wizard and rebuilds the device list
 * from the database. It keeps only devices that are online, run the golden master's service
 * version and are not the golden master itself. Moving Next downloads fresh offline data for each
 * selected device, copies the selection into the model's old-config list, builds one new
 * configuration per target from it, and hands the resulting device ids to the parent wizard and
 * its action model. Moving Back only saves the selection so that the next load restores it.
 */
using DevExpress.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;
using System.Threading.Tasks;
using VisuNetCC.Db.Models;
using System.Windows;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC.Wizards.CloneDevice.Model;
using System.Collections.Generic;
using static VisuNetCC.Models.ProfileSettingsHelper;
using RMShell.FactoryReset.Shared;
using RMShell.FactoryReset.Shared.Services;
using RMShell.FactoryReset.Shared.Models;
using DevExpress.Mvvm.Native;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
    public class SelectTargetDeviceForCloningPageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand, IDbDataAware
    {
        /// <summary>
        /// Shared wizard state taken from the parent in OnLoaded; it is null before that, which is
        /// what CanRefreshFilteredDevices, CanGoForward and CanGoBack test.
        /// </summary>
        private CloneDeviceModel model;
        private readonly DelegateCommand refreshCommand;
        private IDbProvider dbProvider;
        private IDeviceItemFactory deviceItemFactory;
        private IMessenger messenger;
        /// <summary>
        /// True only while RefreshFilteredDevices runs; since that method is synchronous, the
        /// refresh command is disabled just for the length of one call.
        /// </summary>
        private bool refreshFilteredDevicesRunning;

        public ObservableCollection<CloneDeviceItem> FilteredDevices { get; } = new ObservableCollection<CloneDeviceItem>();
        /// <summary>
        /// Devices the user picked; these same objects are later pushed into
        /// model.SelectedDevicesForCloningOldConfig and get their OfflineData replaced by the
        /// download on Next.
        /// </summary>
        public ObservableCollection<CloneDeviceItem> SelectedDevices { get; } = new ObservableCollection<CloneDeviceItem>();

        public SelectTargetDeviceForCloningPageViewModel()
        {
            this.ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;
            this.refreshCommand = new DelegateCommand(() => RefreshFilteredDevices(), () => CanRefreshFilteredDevices());
        }

        public DelegateCommand RefreshCommand => refreshCommand;

        public override void OnInternalBack(object sender, EventArgs eventArgs)
        {
            // Stores the current selection in the model so that RefreshData, run again from
            // OnLoaded when this page returns, can restore it.
            RefreshSelectedItems();
        }

        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            // Blocks until every selected device has fresh offline data, because the later steps
            // copy from that data; a failed download surfaces here as an exception and the
            // remaining steps do not run.
            Task.Run(async () => await DownloadOfflineDataAsync()).Wait();

            // The order matters: CloneProcess reads the old-config list filled here,
            // SetActionModel reads the new-config list filled by CloneProcess, and
            // DeleteOldDeviceSettings runs only after the copies have taken the old
            // synchronization time.
            RefreshSelectedItems();
            CloneProcess();
            SetProfilesToEdit();
            SetActionModel();
            DeleteOldDeviceSettings();
            SetSelectedDevicesInsideWizardViewModel();
        }

        /// <summary>
        /// Replaces the parent wizard's id list with the ids of the picked devices, in selection
        /// order.
        /// </summary>
        private void SetSelectedDevicesInsideWizardViewModel()
        {
            Parent.SelectedDeviceIds.Clear();
            foreach(var dev in SelectedDevices)
            {
                Parent.SelectedDeviceIds.Add(dev.DeviceId);
            }
        }

        public override void OnLoaded()
        {
            // The cast throws if the page is hosted by another wizard type; every later member
            // relies on model being set here.
            model = ((CloneDeviceWizardViewModel)this.Parent).CloneDeviceModel;
            dbProvider = IoC.Instance.Get<IDbProvider>();
            deviceItemFactory = IoC.Instance.Get<IDeviceItemFactory>();
            messenger = IoC.Instance.Get<IMessenger>();
            // RefreshData reads model.SelectedDevicesForCloningOldConfig, so a selection saved by
            // OnInternalBack reappears.
            RefreshData();
            RegisterMessages();
        }
        public override void OnUnloaded()
        {
            UnregisterMessages();
        }

        private void DeleteOldDeviceSettings()
        {
            // Clears the synchronization time on the original device items, which are the same
            // objects as in SelectedDevices; the new configurations were built from GetDeepCopy
            // results before this runs.
            model.SelectedDevicesForCloningOldConfig.ForEach((x) => x.CloneCopyDevice.OfflineData.LastSynchronizationTime = null);
        }

        /// <summary>
        /// Starts one download per selected device at once, waits for all of them, then writes each
        /// result back by index, so result i belongs to selectedDevicesArray[i]. If any download
        /// fails, WhenAll throws before the write-back loop and no device gets new data.
        /// </summary>
        private async Task DownloadOfflineDataAsync()
        {
            var service = IoC.Instance.Get<IDownloadService>();
            // A snapshot array keeps the indices stable between the start loop and the write-back
            // loop.
            var selectedDevicesArray = SelectedDevices.ToArray();
            var downLoadingTasks = new Task<DeviceOfflineModel>[selectedDevicesArray.Length];

            for (int i = 0; i < selectedDevicesArray.Length; i++)
            {
                downLoadingTasks[i] = service.DownloadOfflineDataAsync(selectedDevicesArray[i].DeviceId);
            }

            await Task.WhenAll(downLoadingTasks);

            for (int i = 0; i < downLoadingTasks.Length; i++)
            {
                selectedDevicesArray[i].CloneCopyDevice.OfflineData = downLoadingTasks[i].Result;
            }
        }

        private void RefreshFilteredDevices()
        {
            refreshFilteredDevicesRunning = true;
            FilteredDevices.Clear();

            // Keeps devices that are online, report the same service version as the golden
            // master's last known one (case-insensitive) and have a different serial. Example:
            // golden master at "2.1.0" with serial A; an online device at "2.1.0" with serial B is
            // listed, while one at "2.0.0" or with serial A is not.
            model.AllAvailableDevices.Where(x => x.OnlineStatus == ConnectionStatus.Online
            && string.Equals(x.CloneCopyDevice.OnlineData.CurrentServiceVersion, model.GoldenMaster.CloneCopyDevice.OfflineData.LastServiceVersion, StringComparison.OrdinalIgnoreCase)
            && !string.Equals(x.Serial, model.GoldenMaster.Serial, StringComparison.OrdinalIgnoreCase)).ForEach(x => FilteredDevices.Add(x));
            refreshFilteredDevicesRunning = false;
        }

        private bool CanRefreshFilteredDevices()
        {
            return !refreshFilteredDevicesRunning && (model != null);
        }

        private void RefreshSelectedItems()
        {
            // Rebuilds the model's old-config list from the current selection; the model then
            // holds references to the same item objects, not copies.
            model.SelectedDevicesForCloningOldConfig.Clear();
            SelectedDevices.ForEach(x => model.SelectedDevicesForCloningOldConfig.Add(x));
        }

        private void SetActionModel()
        {
            // Only devices in the new-config list from CloneProcess get an action, so this must
            // run after CloneProcess.
            Parent.ActionModel = new Model.ActionCloneModel(model.SelectedDevicesForCloningNewConfig.Select(x => x.DeviceId).ToList(), "Clone Device", this.model);
        }

        /// <summary>
        /// Builds model.SelectedDevicesForCloningNewConfig, one entry per old-config device in the
        /// same order. With device settings cloning on, each target gets a golden master copy
        /// merged with its own identity by KeepOldNeededConfig; otherwise it gets a copy of its own
        /// configuration. Profile cloning then runs on that entry when enabled, so profiles can be
        /// cloned without device settings and the other way round.
        /// </summary>
        private void CloneProcess()
        {
            bool cloneDeviceSetting = model.IsCloneDeviceSettingsEnabled;
            bool keepExistingProfiles = model.IsKeepExistingProfilesEnabled;
            bool cloneProfiles = model.IsCloneProfilesEnabled;

            model.SelectedDevicesForCloningNewConfig.Clear();

            foreach (var item in model.SelectedDevicesForCloningOldConfig)
            {
                CloneDeviceItem workingCopy = null;
                CloneDeviceItem deviceCopy = null;

                if (cloneDeviceSetting)
                {
                    // A new golden master copy per target, since KeepOldNeededConfig takes over
                    // its CloneCopyDevice object and then changes it.
                    workingCopy = DataContractCopier.GetDeepCopy(model.GoldenMaster);
                    deviceCopy = KeepOldNeededConfig(workingCopy, item);
                }
                else
                {
                    deviceCopy = DataContractCopier.GetDeepCopy(item);
                }

                if (cloneProfiles)
                {
                    // CloneProfiles only reads the golden master's auto-connect entries; passing a
                    // copy leaves the model's golden master untouched.
                    CloneProfiles(deviceCopy, DataContractCopier.GetDeepCopy(model.GoldenMaster), model.SelectedProfiles, keepExistingProfiles);
                }

                model.SelectedDevicesForCloningNewConfig.Add(deviceCopy);
            }
        }

        /// <summary>
        /// Returns a copy of the target item whose CloneCopyDevice is the golden master's copy with
        /// the target's identity written back: ids, parent group, credentials, host name, name,
        /// port, service version, synchronization time, online data, machine details such as serial
        /// number, network adapters and licence keys, touch and theme settings, profiles and
        /// auto-connect entries. Installed apps are emptied; every other offline setting stays as
        /// on the golden master.
        /// </summary>
        private CloneDeviceItem KeepOldNeededConfig(CloneDeviceItem newConfig, CloneDeviceItem oldConfig)
        {
            var adaptedNewConfig = DataContractCopier.GetDeepCopy(oldConfig);
            adaptedNewConfig.CloneCopyDevice = newConfig.CloneCopyDevice;
            // Ids come from the target so the copy is identified as the target device and not as
            // the golden master.
            adaptedNewConfig.CloneCopyDevice.Id = oldConfig.CloneCopyDevice.Id;
            adaptedNewConfig.CloneCopyDevice.OfflineData.Id = oldConfig.CloneCopyDevice.OfflineData.Id;
            adaptedNewConfig.CloneCopyDevice.OnlineData.Id = oldConfig.CloneCopyDevice.OnlineData.Id;

            // The parent group is replaced only when both sides have one: a golden master without
            // a group leaves it null, and a target without a group keeps the golden master's
            // group.
            if (adaptedNewConfig?.CloneCopyDevice?.ParentGroup != null)
            {
                if (oldConfig?.CloneCopyDevice?.ParentGroup != null)
                {
                    adaptedNewConfig.CloneCopyDevice.ParentGroup = oldConfig.CloneCopyDevice.ParentGroup;
                }
            }

            // Credentials and, further down, OnlineData are assigned directly, so the result
            // shares those objects with the target item instead of getting GetDeepCopy results.
            adaptedNewConfig.CloneCopyDevice.Credentials = oldConfig.CloneCopyDevice.Credentials;
            adaptedNewConfig.CloneCopyDevice.HostName = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.HostName);
            adaptedNewConfig.CloneCopyDevice.Name = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.Name);
            adaptedNewConfig.CloneCopyDevice.Port = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.Port);

            adaptedNewConfig.CloneCopyDevice.OfflineData.LastServiceVersion = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.LastServiceVersion);
            adaptedNewConfig.CloneCopyDevice.OfflineData.LastSynchronizationTime =  DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.LastSynchronizationTime);

            adaptedNewConfig.CloneCopyDevice.OnlineData = oldConfig.CloneCopyDevice.OnlineData;

            adaptedNewConfig.CloneCopyDevice.OfflineData.OfflineData.ShellVersion = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.OfflineData.ShellVersion);
            adaptedNewConfig.CloneCopyDevice.OfflineData.OfflineData.ComputerName = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.OfflineData.ComputerName);
            adaptedNewConfig.CloneCopyDevice.OfflineData.OfflineData.ComputerDescription = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.OfflineData.ComputerDescription);
            adaptedNewConfig.CloneCopyDevice.OfflineData.OfflineData.LicenseKeys = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.OfflineData.LicenseKeys);
            adaptedNewConfig.CloneCopyDevice.OfflineData.OfflineData.SerialNumber = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.OfflineData.SerialNumber);
            adaptedNewConfig.CloneCopyDevice.OfflineData.OfflineData.ShellVersion = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.OfflineData.ShellVersion);
            adaptedNewConfig.CloneCopyDevice.OfflineData.OfflineData.NetworkAdapterInfo = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.OfflineData.NetworkAdapterInfo);
            adaptedNewConfig.CloneCopyDevice.OfflineData.OfflineData.PrimaryDnsSuffix = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.OfflineData.PrimaryDnsSuffix);
            adaptedNewConfig.CloneCopyDevice.OfflineData.OfflineData.ImageVersion = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.OfflineData.ImageVersion);
            adaptedNewConfig.CloneCopyDevice.OfflineData.OfflineData.CurrentUser = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.OfflineData.CurrentUser);

            adaptedNewConfig.CloneCopyDevice.OfflineData.OfflineData.GlobalSettings.AvailableTouchTypes = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.OfflineData.GlobalSettings.AvailableTouchTypes);
            adaptedNewConfig.CloneCopyDevice.OfflineData.OfflineData.GlobalSettings.SelectedTouchScreen = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.OfflineData.GlobalSettings.SelectedTouchScreen);
            adaptedNewConfig.CloneCopyDevice.OfflineData.OfflineData.GlobalSettings.SelectedTouchScreenView = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.OfflineData.GlobalSettings.SelectedTouchScreenView);
            adaptedNewConfig.CloneCopyDevice.OfflineData.OfflineData.Theme = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.OfflineData.Theme);

            // LastServiceVersion is the target's at this point, and Version.Parse throws on null
            // or malformed text. Example: "2.1" or "2.3.0" take the target's default certificate
            // path, while "2.0.9" keeps the golden master's value.
            if (Version.Parse(adaptedNewConfig.CloneCopyDevice.OfflineData.LastServiceVersion) >= new Version(2, 1))
            {
                adaptedNewConfig.CloneCopyDevice.OfflineData.OfflineData.SecureTunnelServerInformation.CertificatePath = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.OfflineData.SecureTunnelServerInformation.DefaultCertificatePath);
            }


            // Installed-app information is not cloned; the new configuration starts with an empty
            // app list.
            adaptedNewConfig.CloneCopyDevice.OfflineData.OfflineData.AppsInformation = new System.Collections.Generic.List<VisuNetServiceContracts.AppInformation>();
            adaptedNewConfig.CloneCopyDevice.OfflineData.OfflineData.ProfilesInfo = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.OfflineData.ProfilesInfo);

            adaptedNewConfig.CloneCopyDevice.OfflineData.OfflineData.AutoConnectionInformation = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.OfflineData.AutoConnectionInformation);

            return adaptedNewConfig;
        }

        /// <summary>
        /// Writes profiles and auto-connect entries into workingCopy. With keepExistingProfiles the
        /// selected profiles are appended to those already there and the existing auto-connect
        /// entries stay; otherwise both are replaced. The golden master's auto-connect entries are
        /// then copied for each selected profile whose Guid matches the entry's UUID
        /// (case-insensitive).
        /// </summary>
        private void CloneProfiles(CloneDeviceItem workingCopy, CloneDeviceItem goldenMaster, List<ProfileItem> selectedProfiles, bool keepExistingProfiles)
        {
            if (keepExistingProfiles)
            {
                // Concat does not remove duplicates, so a profile already on the target that is
                // selected again appears twice.
                workingCopy.CloneCopyDevice.OfflineData.OfflineData.ProfilesInfo = workingCopy.CloneCopyDevice.OfflineData.OfflineData.ProfilesInfo
                    .Concat(DataContractCopier.GetDeepCopy(selectedProfiles.Select(x => x.ReferencedProfile).ToArray()))
                        .ToArray();
            }
            else
            {
                workingCopy.CloneCopyDevice.OfflineData.OfflineData.ProfilesInfo = DataContractCopier.GetDeepCopy(selectedProfiles.Select(x => x.ReferencedProfile).ToArray());
            }

            if (!keepExistingProfiles)
            {
                workingCopy.CloneCopyDevice.OfflineData.OfflineData.AutoConnectionInformation = new System.Collections.Generic.List<VisuNetServiceContracts.AutoConnectInformation>();
            }

            foreach (ProfileItem referencedProfile in selectedProfiles)
            {
                foreach (var autoconnectInfo in goldenMaster.CloneCopyDevice.OfflineData.OfflineData.AutoConnectionInformation)
                {
                    bool referencedUUIDFoundInWorkingCopy = false;
                    bool backupUUIDFoundInWorkingCopy = false;

                    // The backup search runs only when auto-connect is enabled and a backup UUID
                    // is set; it marks the backup found if that UUID belongs to a selected
                    // profile.
                    if (string.Equals(referencedProfile.ReferencedProfile.Guid, autoconnectInfo.UUID, StringComparison.OrdinalIgnoreCase))
                    {
                        referencedUUIDFoundInWorkingCopy = true;

                        if (autoconnectInfo.AutoConnectEnabled && !string.IsNullOrEmpty(autoconnectInfo.BackupConnectionUUID))
                        {
                            foreach (ProfileItem connectProfile in selectedProfiles)
                            {
                                if (string.Equals(connectProfile.ReferencedProfile.Guid, autoconnectInfo.BackupConnectionUUID, StringComparison.OrdinalIgnoreCase))
                                {
                                    backupUUIDFoundInWorkingCopy = true;
                                }
                            }
                        }
                    }

                    if (referencedUUIDFoundInWorkingCopy)
                    {
                        VisuNetServiceContracts.AutoConnectInformation autoconnectInfoCopy = DataContractCopier.GetDeepCopy(autoconnectInfo);

                        // A backup pointing at a profile that is not being cloned is switched off
                        // and its UUID cleared. Example: with A and B selected, an entry for A
                        // with backup B is copied as is, one with backup C loses its backup. An
                        // entry with auto-connect off but backup enabled also loses it, because
                        // the search above was skipped.
                        if (!backupUUIDFoundInWorkingCopy && autoconnectInfoCopy.BackupConnectionEnabled)
                        {
                            autoconnectInfoCopy.BackupConnectionEnabled = false;
                            autoconnectInfoCopy.BackupConnectionUUID = string.Empty;;
                        }

                        // Entries are added, not merged; with keepExistingProfiles the target may
                        // already hold an entry for the same UUID.
                        workingCopy.CloneCopyDevice.OfflineData.OfflineData.AutoConnectionInformation.Add(autoconnectInfoCopy);
                    }
                }
            }
        }

        private void SetProfilesToEdit()
        {
            // Records the Guid of each selected profile in model.NotEditedProfiles, replacing its
            // previous contents.
            model.NotEditedProfiles.Clear();
            model.SelectedProfiles.ForEach(x => model.NotEditedProfiles.Add(x.ReferencedProfile.Guid));
        }


        /// <summary>
        /// Empties the model's device lists as well as this page's, so a caller must save what it
        /// needs first, as RefreshData does.
        /// </summary>
        private void ClearData()
        {
            model.AllAvailableDevices.Clear();
            model.SelectedDevicesForCloningNewConfig.Clear();
            model.SelectedDevicesForCloningOldConfig.Clear();
            FilteredDevices.Clear();
            SelectedDevices.Clear();
        }

        public void RefreshData()
        {
            // Taken before ClearData empties that list; the old item objects are re-added to
            // SelectedDevices afterwards, not the items just built by the factory.
            var previousSelection = model.SelectedDevicesForCloningOldConfig.ToList();
            ClearData();

            try
            {
                List<int> idsFromDatabase = null; ;
                // Only the ids are read while the database context is open; the factory builds
                // each item from its id after the context is disposed.
                using (var db = dbProvider.GetDb())
                {
                    idsFromDatabase = db.Devices.Select(x => x.Id).ToList();
                }

                foreach (var deviceId in idsFromDatabase)
                {
                    CloneDeviceItem cloneDeviceItem = deviceItemFactory.CreateItem<CloneDeviceItem>(deviceId);
                    model.AllAvailableDevices.Add(cloneDeviceItem);
                }

                RefreshFilteredDevices();

                foreach (var oldDevice in previousSelection)
                {
                    SelectedDevices.Add(oldDevice);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and the lists keep whatever was added before it, possibly
                // nothing.
                Log.Error(this, "Populate Device list.", ex);
            }
        }

        public void RegisterMessages()
        {

        }

        public void UnregisterMessages()
        {

        }

        public bool CanGoForward
        {
            get
            {
                // Next needs at least one selected device and a loaded model.
                return SelectedDevices.Count > 0 && model != null;
            }
        }

        public void OnGoForward(CancelEventArgs e)
        {
        }

        public bool CanGoBack
        {
            get
            {
                return model != null;
            }
        }

        public void OnGoBack(CancelEventArgs e)
        {
        }
    }

}
