/*
 * Wizard page where the user picks the target devices that receive a golden master's
 * configuration, and where the cloned configurations are built when the user moves on. OnLoaded
 * takes the shared CloneDeviceModel from the parent wizard, loads every device from the database
 * and filters them into FilteredDevices, and the user's picks go into SelectedDevices. On Next,
 * offline data is downloaded for each pick and the picks are copied into the model's old-config
 * list. CloneProcess then turns each pick into a new config that merges master settings and
 * profiles with the target's own identity. The new configs feed the action model, and the parent
 * receives the chosen device ids.
 */
using DevExpress.Mvvm.Native;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;
using VisuNetCC.Models;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC.Wizards.CloneDevice.Model;
using VisuNetServiceContracts;

namespace VisuNetCC.Wizards.CloneDevice.Pages;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using DataTypes.DeviceItems;
using DevExpress.Mvvm;
using Infrastructure;

public class SelectTargetDeviceForCloningPageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand, IDbDataAware
{
    /// <summary>
    /// Shared with the other wizard pages through the parent. It is null until OnLoaded, which
    /// keeps RefreshCommand, CanGoForward and CanGoBack disabled before then.
    /// </summary>
    private CloneDeviceModel model;
    private readonly DelegateCommand refreshCommand;
    private IDbProvider dbProvider;
    private IDeviceItemFactory deviceItemFactory;
    private IMessenger messenger;
    /// <summary>
    /// True only while RefreshFilteredDevices runs, so CanRefreshFilteredDevices refuses a second
    /// run during it.
    /// </summary>
    private bool refreshFilteredDevicesRunning;

    /// <summary>
    /// Devices that pass the filter in RefreshFilteredDevices; the list is rebuilt from scratch on
    /// each refresh.
    /// </summary>
    public ObservableCollection<CloneDeviceItem> FilteredDevices { get; } =
        new ObservableCollection<CloneDeviceItem>();

    /// <summary>
    /// The user's targets. OnInternalNext and OnInternalBack copy them into the model, and
    /// CanGoForward needs at least one.
    /// </summary>
    public ObservableCollection<CloneDeviceItem> SelectedDevices { get; } =
        new ObservableCollection<CloneDeviceItem>();

    public SelectTargetDeviceForCloningPageViewModel()
    {
        this.ShowBackButton = true;
        this.ShowNextButton = true;
        this.ShowCancelButton = true;
        // The command's availability comes from CanRefreshFilteredDevices, so it stays unavailable
        // until OnLoaded has set the model.
        this.refreshCommand = new DelegateCommand(this.RefreshFilteredDevices, this.CanRefreshFilteredDevices);
    }

    public DelegateCommand RefreshCommand
    {
        get { return this.refreshCommand; }
    }

    public override void OnInternalBack(object sender, EventArgs eventArgs)
    {
        // Stores the selection in the model; when the page loads again, RefreshData restores it
        // from there.
        this.RefreshSelectedItems();
    }

    /// <summary>
    /// The order matters. Offline data must be on the selected items before they are copied into
    /// the old-config list. CloneProcess reads that list, and SetActionModel reads the new-config
    /// list that CloneProcess fills. The old configs' sync times are cleared only after the clones
    /// have been built from them.
    /// </summary>
    public override void OnInternalNext(object sender, EventArgs eventArgs)
    {
        // Blocks until every download finishes. If one fails, Wait throws an AggregateException,
        // no downloaded data is assigned to any device, and none of the later steps run.
        Task.Run(async () => await this.DownloadOfflineDataAsync()).Wait();
        this.RefreshSelectedItems();
        this.CloneProcess();
        this.SetProfilesToEdit();
        this.SetActionModel();
        this.DeleteOldDeviceSettings();
        this.SetSelectedDevicesInsideWizardViewModel();
    }

    /// <summary>
    /// Replaces the parent's id list with the DeviceId of each chosen device, in selection order.
    /// </summary>
    private void SetSelectedDevicesInsideWizardViewModel()
    {
        this.Parent.SelectedDeviceIds.Clear();
        
        foreach(var selectedDevice in this.SelectedDevices)
        {
            this.Parent.SelectedDeviceIds.Add(selectedDevice.DeviceId);
        }
    }

    /// <summary>
    /// The model must be assigned before RefreshData, which reads and fills it. The cast throws if
    /// the parent is not a CloneDeviceWizardViewModel.
    /// </summary>
    public override void OnLoaded()
    {
        this.model = ((CloneDeviceWizardViewModel)this.Parent).CloneDeviceModel;
        this.dbProvider = IoC.Instance.Get<IDbProvider>();
        this.deviceItemFactory = IoC.Instance.Get<IDeviceItemFactory>();
        
        this.messenger = IoC.Instance.Get<IMessenger>();
        this.RefreshData();

        this.RegisterMessages();
    }

    public override void OnUnloaded()
    {
        this.UnregisterMessages();
    }

    /// <summary>
    /// Clears the last synchronization time on the targets' original items. This runs after
    /// CloneProcess, which has already read these times while building the new configs.
    /// </summary>
    private void DeleteOldDeviceSettings()
    {
        this.model.SelectedDevicesForCloningOldConfig.ForEach(x =>
        {
            x.CloneCopyDevice.OfflineData.LastSynchronizationTime = null;
        });
    }

    /// <summary>
    /// Starts one download per selected device at once and then awaits them all. Results are
    /// matched back by array index into the snapshot taken in devices, so with three devices the
    /// second result goes to devices[1].
    /// </summary>
    private async Task DownloadOfflineDataAsync()
    {
        var downloadService = IoC.Instance.Get<IDownloadService>();
        var devices = this.SelectedDevices.ToArray();

        var offlineDataTasks = new Task<DeviceOfflineModel>[devices.Length];

        for (int i = 0; i < devices.Length; i++)
        {
            offlineDataTasks[i] = downloadService.DownloadOfflineDataAsync(devices[i].DeviceId);
        }

        await Task.WhenAll(offlineDataTasks);

        for (int i = 0; i < devices.Length; i++)
        {
            devices[i].CloneCopyDevice.OfflineData = offlineDataTasks[i].Result;
        }
    }

    /// <summary>
    /// Keeps only devices that are online, that run the golden master's last known service version
    /// (compared ignoring case), and whose serial differs from the master's. Example: with a master
    /// at 2.1.0 and serial A1, an online device at 2.1.0 with serial B7 is kept. An offline device,
    /// a device at 2.0.0, or the master itself is left out.
    /// </summary>
    private void RefreshFilteredDevices()
    {
        this.refreshFilteredDevicesRunning = true;
        this.FilteredDevices.Clear();
        this.model.AllAvailableDevices.Where(x => x.OnlineStatus == ConnectionStatus.Online && 
                                                  string.Equals(x.CloneCopyDevice.OnlineData.CurrentServiceVersion,
                                                      this.model.GoldenMaster.CloneCopyDevice.OfflineData.LastServiceVersion, 
                                                      StringComparison.OrdinalIgnoreCase) &&
                                                  !string.Equals(x.Serial, this.model.GoldenMaster.Serial, 
                                                      StringComparison.OrdinalIgnoreCase))
            .ForEach(x =>
            {
                this.FilteredDevices.Add(x);
            });
        this.refreshFilteredDevicesRunning = false;
    }

    /// <summary>
    /// False while a refresh runs and before OnLoaded has set the model.
    /// </summary>
    private bool CanRefreshFilteredDevices()
    {
        return !this.refreshFilteredDevicesRunning && this.model != null;
    }

    /// <summary>
    /// Replaces the model's old-config list with the current SelectedDevices items, as the same
    /// instances and in the same order.
    /// </summary>
    private void RefreshSelectedItems()
    {
        this.model.SelectedDevicesForCloningOldConfig.Clear();
        
        this.SelectedDevices.ForEach( x =>
        {
            this.model.SelectedDevicesForCloningOldConfig.Add(x);
        });
    }

    /// <summary>
    /// Builds the action from the DeviceId of each new config produced by CloneProcess, so it must
    /// run after that step.
    /// </summary>
    private void SetActionModel()
    {
        this.Parent.ActionModel = new ActionCloneModel(this.model.SelectedDevicesForCloningNewConfig.Select(x=>x.DeviceId).ToList(), "Clone Device", this.model);
    }

    /// <summary>
    /// Builds one new config per old-config entry, in the same order. With device settings enabled,
    /// the result starts from the golden master and keeps the target's identity and machine values
    /// through KeepOldNeededConfig; otherwise it is a GetDeepCopy of the target. With profiles
    /// enabled, CloneProfiles then replaces its profiles and auto-connect entries. Example:
    /// settings off and profiles on give the target's own settings with the master's selected
    /// profiles.
    /// </summary>
    private void CloneProcess()
    {
        bool deviceSettingsSelected = this.model.IsCloneDeviceSettingsEnabled;
        bool profilsSelected = this.model.IsCloneProfilesEnabled;

        this.model.SelectedDevicesForCloningNewConfig.Clear();
        
        foreach (var device in this.model.SelectedDevicesForCloningOldConfig)
        {
            CloneDeviceItem oldConfig = null;
            CloneDeviceItem newConfig = null;
            
            if (deviceSettingsSelected)
            {
                // The master copy is passed as KeepOldNeededConfig's first parameter and the
                // target device as its second.
                oldConfig = DataContractCopier.GetDeepCopy(this.model.GoldenMaster);
                newConfig = KeepOldNeededConfig(oldConfig, device);
            }
            else
            {
                newConfig = DataContractCopier.GetDeepCopy(device);
            }

            if (profilsSelected)
            {
                CloneProfiles(newConfig, DataContractCopier.GetDeepCopy(this.model.GoldenMaster), 
                    this.model.SelectedProfiles);
            }

            this.model.SelectedDevicesForCloningNewConfig.Add(newConfig);
        }
    }

    /// <summary>
    /// Starts from a GetDeepCopy of the target (the oldConfig parameter) and swaps in the
    /// CloneCopyDevice of the master copy passed as newConfig. It then writes back the target's
    /// ids, group, credentials, host name, name and port, along with its version, sync time, online
    /// data and machine-specific offline settings. The result carries the master's configuration
    /// with the target's identity. The newConfig CloneCopyDevice object itself is reused and
    /// changed in place.
    /// </summary>
    private CloneDeviceItem KeepOldNeededConfig(CloneDeviceItem newConfig, CloneDeviceItem oldConfig)
    {
        CloneDeviceItem oldNeededConfig = DataContractCopier.GetDeepCopy(oldConfig);
        //Online and offline data contain to much values that can not be changed.
        //It is easier to take the online data of the golden master.
        oldNeededConfig.CloneCopyDevice = newConfig.CloneCopyDevice;

        //Keep old Ids
        oldNeededConfig.CloneCopyDevice.Id = oldConfig.CloneCopyDevice.Id;
        // All three ids are the target's, so the result carries the target's identity rather than
        // the master's.
        oldNeededConfig.CloneCopyDevice.OfflineData.Id = oldConfig.CloneCopyDevice.OfflineData.Id;
        oldNeededConfig.CloneCopyDevice.OnlineData.Id = oldConfig.CloneCopyDevice.OnlineData.Id;
        
        //Keep old device info
        if(oldNeededConfig?.CloneCopyDevice != null)
        {
            // The group is replaced whenever the target has one. If the target has no group, the
            // master's group is kept.
            if (oldConfig?.CloneCopyDevice?.ParentGroup != null)
            {
                oldNeededConfig.CloneCopyDevice.ParentGroup = oldConfig.CloneCopyDevice.ParentGroup;
            }
        }
        
        // Credentials here and online data below are assigned directly; the other fields go
        // through GetDeepCopy.
        oldNeededConfig.CloneCopyDevice.Credentials = oldConfig.CloneCopyDevice.Credentials;
        oldNeededConfig.CloneCopyDevice.HostName = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.HostName);
        oldNeededConfig.CloneCopyDevice.Name = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.Name);
        oldNeededConfig.CloneCopyDevice.Port = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.Port);
        
        //Keep old Offline data
        oldNeededConfig.CloneCopyDevice.OfflineData.LastServiceVersion = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.LastServiceVersion);
        oldNeededConfig.CloneCopyDevice.OfflineData.LastSynchronizationTime = DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.LastSynchronizationTime);
        oldNeededConfig.CloneCopyDevice.OnlineData = oldConfig.CloneCopyDevice.OnlineData;

        //Keep old server settings
        oldNeededConfig.CloneCopyDevice.OfflineData.OfflineData.ShellVersion = DataContractCopier.GetDeepCopy(
            oldConfig.CloneCopyDevice.OfflineData.OfflineData.ShellVersion);
        oldNeededConfig.CloneCopyDevice.OfflineData.OfflineData.ComputerName = DataContractCopier.GetDeepCopy(
            oldConfig.CloneCopyDevice.OfflineData.OfflineData.ComputerName);
        oldNeededConfig.CloneCopyDevice.OfflineData.OfflineData.ComputerDescription = DataContractCopier.GetDeepCopy(
            oldConfig.CloneCopyDevice.OfflineData.OfflineData.ComputerDescription);
        oldNeededConfig.CloneCopyDevice.OfflineData.OfflineData.LicenseKeys = DataContractCopier.GetDeepCopy(
            oldConfig.CloneCopyDevice.OfflineData.OfflineData.LicenseKeys);
        oldNeededConfig.CloneCopyDevice.OfflineData.OfflineData.SerialNumber = DataContractCopier.GetDeepCopy(
            oldConfig.CloneCopyDevice.OfflineData.OfflineData.SerialNumber);
        oldNeededConfig.CloneCopyDevice.OfflineData.OfflineData.ShellVersion = DataContractCopier.GetDeepCopy(
            oldConfig.CloneCopyDevice.OfflineData.OfflineData.ShellVersion);
        oldNeededConfig.CloneCopyDevice.OfflineData.OfflineData.NetworkAdapterInfo = DataContractCopier.GetDeepCopy(
            oldConfig.CloneCopyDevice.OfflineData.OfflineData.NetworkAdapterInfo);
        oldNeededConfig.CloneCopyDevice.OfflineData.OfflineData.PrimaryDnsSuffix = DataContractCopier.GetDeepCopy(
            oldConfig.CloneCopyDevice.OfflineData.OfflineData.PrimaryDnsSuffix);
        oldNeededConfig.CloneCopyDevice.OfflineData.OfflineData.ImageVersion = DataContractCopier.GetDeepCopy(
            oldConfig.CloneCopyDevice.OfflineData.OfflineData.ImageVersion);
        oldNeededConfig.CloneCopyDevice.OfflineData.OfflineData.CurrentUser = DataContractCopier.GetDeepCopy(
            oldConfig.CloneCopyDevice.OfflineData.OfflineData.CurrentUser);
        
        oldNeededConfig.CloneCopyDevice.OfflineData.OfflineData.GlobalSettings.AvailableTouchTypes =
            DataContractCopier.GetDeepCopy(
                oldConfig.CloneCopyDevice.OfflineData.OfflineData.GlobalSettings.AvailableTouchTypes);
        oldNeededConfig.CloneCopyDevice.OfflineData.OfflineData.GlobalSettings.SelectedTouchScreen =
            DataContractCopier.GetDeepCopy(
                oldConfig.CloneCopyDevice.OfflineData.OfflineData.GlobalSettings.SelectedTouchScreen);
        oldNeededConfig.CloneCopyDevice.OfflineData.OfflineData.GlobalSettings.SelectedTouchScreenView =
            DataContractCopier.GetDeepCopy(
                oldConfig.CloneCopyDevice.OfflineData.OfflineData.GlobalSettings.SelectedTouchScreenView);
        oldNeededConfig.CloneCopyDevice.OfflineData.OfflineData.Theme = DataContractCopier.GetDeepCopy(
            oldConfig.CloneCopyDevice.OfflineData.OfflineData.Theme);

        // LastServiceVersion was set from the target a few lines above, so this check uses the
        // target's version. Version.Parse throws on a null or malformed value. Example: 2.1.3
        // takes this branch and 2.0.9 does not.
        if (Version.Parse(oldNeededConfig.CloneCopyDevice.OfflineData.LastServiceVersion) >=
            new Version(2, 1))
        {
            // The certificate path is set from the target's DefaultCertificatePath, not from its
            // CertificatePath.
            oldNeededConfig.CloneCopyDevice.OfflineData.OfflineData.SecureTunnelServerInformation.CertificatePath = DataContractCopier.GetDeepCopy(
                oldConfig.CloneCopyDevice.OfflineData.OfflineData.SecureTunnelServerInformation.DefaultCertificatePath);
        }
        
        //Do not clone offline apps because we do not know where they are installed on the device.
        oldNeededConfig.CloneCopyDevice.OfflineData.OfflineData.AppsInformation = new();

        // Profiles default to the target's own; CloneProfiles replaces them afterwards when
        // profile cloning is enabled.
        oldNeededConfig.CloneCopyDevice.OfflineData.OfflineData.ProfilesInfo =
            DataContractCopier.GetDeepCopy(oldConfig.CloneCopyDevice.OfflineData.OfflineData.ProfilesInfo);

        return oldNeededConfig;
    }

    /// <summary>
    /// Replaces the profile list with the selected profiles and rebuilds the auto-connect entries
    /// from the golden master. An entry is kept only when its UUID matches a selected profile's
    /// Guid, ignoring case, and it loses its backup when the backup UUID is not selected. Example:
    /// with A and B selected and auto-connect on, an entry for A with backup C keeps A but drops
    /// the backup. An entry for B with backup A stays unchanged, and an entry for C is dropped. A
    /// profile selected twice adds its entry twice.
    /// </summary>
    private void CloneProfiles(CloneDeviceItem newConfig, CloneDeviceItem goldenMaster, List<ProfileItem> selectedProfiles)
    {
        //Set new profiles.
        newConfig.CloneCopyDevice.OfflineData.OfflineData.ProfilesInfo =
            DataContractCopier.GetDeepCopy(selectedProfiles.Select(x => x.ReferencedProfile).ToArray());
        
        //Clear the Auto connect info. Then add the auto connect info from the golden master if the profile is available.
        newConfig.CloneCopyDevice.OfflineData.OfflineData.AutoConnectionInformation = new();
        
        foreach (var selectedProfile in selectedProfiles)
        {
            foreach (var autoConnectInfo in goldenMaster.CloneCopyDevice.OfflineData.OfflineData.AutoConnectionInformation)
            {
                bool profileIsAvailable = false;
                bool backupProfileIsAvailable = false;
                
                //Check if the selected profile should be editable.
                if (string.Equals(selectedProfile.ReferencedProfile.Guid, autoConnectInfo.UUID, 
                        StringComparison.OrdinalIgnoreCase))
                {
                    profileIsAvailable = true;

                    // The backup is looked up only when auto-connect is on, so an entry with
                    // auto-connect off but a backup enabled always has its backup cleared below.
                    if (autoConnectInfo.AutoConnectEnabled)
                    {
                        //Check if backup profile is available.
                        if (!string.IsNullOrEmpty(autoConnectInfo.BackupConnectionUUID))
                        {
                            foreach (var backupProfile in selectedProfiles)
                            {
                                if (string.Equals(backupProfile.ReferencedProfile.Guid,
                                        autoConnectInfo.BackupConnectionUUID, StringComparison.OrdinalIgnoreCase))
                                {
                                    backupProfileIsAvailable = true;
                                }
                            }
                        }
                        
                    }
                }
                
                if (profileIsAvailable)
                {
                    AutoConnectInformation connectInfo = DataContractCopier.GetDeepCopy(autoConnectInfo);
                    
                    //If no backup profile is available set back-up connection flag to false.
                    if (!backupProfileIsAvailable && connectInfo.BackupConnectionEnabled)
                    {
                        connectInfo.BackupConnectionEnabled = false;
                        connectInfo.BackupConnectionUUID = string.Empty;
                    }
                    
                    newConfig.CloneCopyDevice.OfflineData.OfflineData.AutoConnectionInformation.Add(connectInfo);
                }
            }
        }
    }

    /// <summary>
    /// NotEditedProfiles ends up holding the Guid of every selected profile. It is cleared first so
    /// that repeated Next clicks do not pile up entries.
    /// </summary>
    private void SetProfilesToEdit()
    {
        this.model.NotEditedProfiles.Clear();

        this.model.SelectedProfiles.ForEach(x =>
        {                       
            this.model.NotEditedProfiles.Add(x.ReferencedProfile.Guid);
        });
    }

    /// <summary>
    /// Empties the model lists and the page lists. Because this also empties
    /// SelectedDevicesForCloningOldConfig, RefreshData saves the old selection before calling it.
    /// </summary>
    private void ClearData()
    {
        this.model.AllAvailableDevices.Clear();
        this.model.SelectedDevicesForCloningNewConfig.Clear();
        this.model.SelectedDevicesForCloningOldConfig.Clear();
        this.FilteredDevices.Clear();
        this.SelectedDevices.Clear();
    }

    /// <summary>
    /// Rebuilds the device list from the database: it reads all device ids, creates a
    /// CloneDeviceItem for each through the factory, filters them, and then puts back the previous
    /// selection. The restored entries are the instances from before the refresh, not the newly
    /// created items. Any exception is logged and leaves the lists as far as they got.
    /// </summary>
    public void RefreshData()
    {
        var previousSelection = this.model.SelectedDevicesForCloningOldConfig.ToList();
        this.ClearData();
        try
        {
            List<int> ids = null;

            // Only the ids are read here, and the database handle is disposed before any items are
            // created.
            using (var db = this.dbProvider.GetDb())
            {
                ids = db.Devices.Select(x => x.Id).ToList();
            }

            foreach (int id in ids)
            {
                var item = this.deviceItemFactory.CreateItem<CloneDeviceItem>(id);
                model.AllAvailableDevices.Add(item);
            }

            RefreshFilteredDevices();
            foreach (var device in previousSelection)
            {
                this.SelectedDevices.Add(device);
            }
        }
        catch (Exception exception)
        {
            Log.Error(this, "Populate Device list.", exception);
        }
    }

    public void RegisterMessages()
    {

    }

    public void UnregisterMessages()
    {

    }

    /// <summary>
    /// Needs at least one selected target as well as the model.
    /// </summary>
    public bool CanGoForward
    {
        get
        {
            return this.SelectedDevices.Count > 0 && this.model != null;
        }
    }

    public void OnGoForward(CancelEventArgs e)
    {
    }

    public bool CanGoBack
    {
        get { return this.model != null; }
    }

    public void OnGoBack(CancelEventArgs e)
    {
    }
}
