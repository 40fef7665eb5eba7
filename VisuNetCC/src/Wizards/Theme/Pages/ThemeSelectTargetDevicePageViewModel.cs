/*
 * Drives the theme wizard's page for choosing target devices. On load it resolves its services,
 * builds a ThemeDeviceItem for every device row, and fills each one with live device data. It then
 * preselects the parent's device ids that pass a shell version, online and license check. While
 * loaded it listens for device-change messages and rechecks changed devices, dropping incompatible
 * ones from the selection. On Next it downloads offline data for the selection, puts the ids and
 * database rows into the parent wizard, and rebuilds the parent's ActionThemeModel while keeping
 * any wallpaper and logo already chosen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Interfaces;
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Wizards.Theme.Models;
#pragma warning disable 618

namespace VisuNetCC.Wizards.Theme.Pages
{
    public class ThemeSelectTargetDevicePageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand, IDbDataAware
    {
        /// <summary>
        /// These services stay null until OnLoaded resolves them, so RefreshData, RefreshItem and
        /// the compatibility check cannot run before it.
        /// </summary>
        private IDbProvider dbProvider;
        private IMessenger messenger;
        private IDeviceItemFactory deviceItemFactory;
        private LicenseChecker licenseChecker;
        
        public ObservableCollection<ThemeDeviceItem> AllDevices { get; } = new ObservableCollection<ThemeDeviceItem>();

        /// <summary>
        /// Holds the same instances that are in AllDevices, which lets RefreshItem find and remove
        /// an item by reference.
        /// </summary>
        public ObservableCollection<ThemeDeviceItem> SelectedDevices { get; } = new ObservableCollection<ThemeDeviceItem>();

        public ThemeSelectTargetDevicePageViewModel()
        {
            // These are defaults; OnLoaded replaces them with PageButtonModel's values when a
            // model is present.
            ShowNextButton = true;
            ShowBackButton = true;
            ShowCancelButton = true;
        }

        public override void OnLoaded()
        {
            dbProvider = IoC.Instance.Get<IDbProvider>();
            messenger = IoC.Instance.Get<IMessenger>();
            deviceItemFactory = IoC.Instance.Get<IDeviceItemFactory>();
            licenseChecker = IoC.Instance.Get<LicenseChecker>();

            if (PageButtonModel != null)
            {
                ShowNextButton = PageButtonModel.ShowNextButton;
                ShowBackButton = PageButtonModel.ShowBackButton;
                ShowCancelButton = PageButtonModel.ShowCancelButton;
            }
            // Order matters: PreselectDevices searches AllDevices, so RefreshData must fill it
            // first, and change messages are handled only after both lists exist.
            RefreshData();
            PreselectDevices();
            RegisterMessages();
        }

        public override void OnUnloaded()
        {
            // Any exception from unregistering or clearing is logged and not rethrown.
            try
            {
                UnregisterMessages();
                ClearData();
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not Unload view.", ex);
            }
        }

        /// <summary>
        /// Starts one download per selected device at the same time, working on an array snapshot
        /// of the selection. It then waits for all of them. A failure in any download is logged and
        /// swallowed, so Next continues without that data.
        /// </summary>
        private async Task DownloadOfflineData()
        {
            var downloadService = IoC.Instance.Get<IDownloadService>();
            try
            {
                var deviceItems = SelectedDevices.ToArray();
                var results = new Task<DownloadResultItem>[deviceItems.Length];
                for (var i = 0; i < deviceItems.Length; i++)
                {
                    results[i] = downloadService.DownloadOfflineDataAndSaveIntoDbAsync(deviceItems[i].DeviceId);
                }
                await Task.WhenAll(results);
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not download Data from device", e);
            }
        }

        /// <summary>
        /// Works out two verdicts, shell and license, which both start as compatible. Later failing
        /// checks overwrite earlier messages, so only the last failure's text is shown. For
        /// example, an offline device with no CC license shows "The device has to be online." for
        /// the shell and "doesn't have a CC License" for the license.
        /// </summary>
        private bool CheckIfDeviceIsCompatible(ThemeDeviceItem item)
        {
            var shellCompatibility = VersionCompatibility.CompatibleVersion;
            var licenseCompatibility = VersionCompatibility.CompatibleVersion;
            var message = string.Empty;
            var licenseMessage = string.Empty;

            if (!Version.TryParse(item.ShellVersion, out var currentVersion))
            {
                message = "Could not parse the Shell Version. Please update the RM Shell.";
                shellCompatibility = VersionCompatibility.NotCompatible;
            }
            
            if (!Version.TryParse(item.ServiceVersion, out var serviceVersion))
            {
                message = "Could not parse the Service Version. Please update the RM Shell.";
                shellCompatibility = VersionCompatibility.NotCompatible;
            }
            
            // A failed parse leaves serviceVersion null, which skips this check. "2.4" fails it,
            // while "2.5" and "2.5.1" pass.
            if (serviceVersion != null && serviceVersion < new Version(2, 5))
            {
                message = $"RM Shell is not compatible. Please update the RM Shell. Expected Service Version >= 2.5. Your Service Version {serviceVersion} ";
                shellCompatibility = VersionCompatibility.NotCompatible;
            }

            // Being offline fails both verdicts.
            if (item.OnlineStatus != ConnectionStatus.Online)
            {
                licenseMessage = "The device has to be online.";
                message = "The device has to be online.";
                licenseCompatibility = VersionCompatibility.NotCompatible;
                shellCompatibility = VersionCompatibility.NotCompatible;
            }

            // The license checks run even for offline devices.
            if (!licenseChecker.RmHasProLicense(item.DeviceId))
            {
                licenseMessage = $"The device doesn't have a PRO License.";
                licenseCompatibility = VersionCompatibility.NotCompatible;
            }

            if (!licenseChecker.RmHasCCLicense(item.DeviceId))
            {
                licenseMessage = $"The device doesn't have a CC License.";
                licenseCompatibility = VersionCompatibility.NotCompatible;
            }

            if(shellCompatibility == VersionCompatibility.CompatibleVersion)
            {
                item.IsShellCompatibleMessage = "Shell is compatible.";
            }
            else
            {
                item.IsShellCompatibleMessage = message;
            }
            
            item.IsShellCompatible = shellCompatibility;

            if (licenseCompatibility == VersionCompatibility.CompatibleVersion)
            {
                item.IsLicenseCompatibleMessage = "License is compatible.";
            }
            else
            {
                item.IsLicenseCompatibleMessage = licenseMessage;
            }
            
            item.IsLicenseCompatible = licenseCompatibility;

            // The overall result is read back from the item after both verdicts and messages have
            // been written to it.
            return item.IsCompatible;
        }
        
        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            // Clears the parent's lists so they end up holding only this page's selection.
            Parent.SelectedDeviceIds.Clear();
            Parent.WorkingCopyDevices.Clear();

            // Blocks the caller until every download is done, so the rows read below already hold
            // the freshly saved offline data.
            Task.Run(DownloadOfflineData).Wait();
            foreach (var item in SelectedDevices)
            {
                Parent.SelectedDeviceIds.Add(item.DeviceId);
            }

            // This query is deferred; EF translates the Contains call when ToList runs the query.
            var selectedDevicesIdList = SelectedDevices.Select(x => x.DeviceId);
            using (var db = dbProvider.GetDb())
            {
                // Include loads each device's OfflineData with it. ToList runs inside the using
                // block while the context is still open.
                var selectedDevices = db.Devices.Include(x => x.OfflineData).Where(x => selectedDevicesIdList.Contains(x.Id));
                Parent.WorkingCopyDevices.AddRange(selectedDevices.ToList());
            }

            // Preserve wallpaper and logo selections before RefreshActionModel()
            Views.RMDevices.DataTypes.IImageItem selectedWallpaper = null;
            Views.RMDevices.DataTypes.IImageItem selectedLogo = null;

            // If the current ActionModel is not an ActionThemeModel, for example because none
            // exists yet, both images stay null.
            if (Parent.ActionModel is ActionThemeModel actionThemeModel)
            {
                if (actionThemeModel.SelectedWallpaper != null)
                {
                    selectedWallpaper = ((ActionThemeModel)Parent.ActionModel).SelectedWallpaper;
                }

                if (actionThemeModel.SelectedLogo != null)
                {
                    selectedLogo = ((ActionThemeModel)Parent.ActionModel).SelectedLogo;
                }
            }

            // This replaces ActionModel with a new object, which would lose the images. The two
            // assignments after it restore them and need the parent to produce an
            // ActionThemeModel.
            Parent.RefreshActionModel();

            ((ActionThemeModel)Parent.ActionModel).SelectedWallpaper = selectedWallpaper;
            ((ActionThemeModel)Parent.ActionModel).SelectedLogo = selectedLogo;
        }

        /// <summary>
        /// Copies by property name only, using the declared types T and TU rather than the runtime
        /// types. Each readable source property with a writable namesake in TU is copied. SetValue
        /// throws if the two property types do not fit.
        /// </summary>
        private void CopyPropertiesTo<T, TU>(T source, TU dest)
        {
            var sourceProps = typeof(T).GetProperties().Where(x => x.CanRead).ToList();
            var destProps = typeof(TU).GetProperties()
                .Where(x => x.CanWrite)
                .ToList();

            foreach (var sourceProp in sourceProps)
            {
                if (destProps.Any(x => x.Name == sourceProp.Name))
                {
                    var p = destProps.First(x => x.Name == sourceProp.Name);
                    if (p.CanWrite) // check if the property can be set or no.
                    {
                        p.SetValue(dest, sourceProp.GetValue(source, null), null);
                    }
                }
            }
        }

        /// <summary>
        /// A device is added once for each matching id in the parent. The check runs only for
        /// matching ids, and it also rewrites the item's compatibility messages. If Parent is null,
        /// the error is logged and nothing is preselected.
        /// </summary>
        private void PreselectDevices()
        {
            var wizardViewModel = Parent;
            if (wizardViewModel == null)
            {
                Log.Error(this, "The parent is null.");
                return;
            }
            
            foreach (var allDevice in AllDevices)
            {
                foreach (var id in wizardViewModel.SelectedDeviceIds)
                {
                    if (allDevice.DeviceId == id && CheckIfDeviceIsCompatible(allDevice))
                    {
                        SelectedDevices.Add(allDevice);
                    }
                }
            }
        }

        private void ClearData()
        {
            AllDevices.Clear();
            SelectedDevices.Clear();
        }

        public void RefreshData()
        {
            ClearData();

            try
            {
                // Only the ids are read inside the short-lived context. Each item is then built
                // through the factory.
                var ids = new List<int>();
                using (var db = dbProvider.GetDb())
                {
                    ids = db.Devices.Select(x => x.Id).ToList();
                }

                foreach (var id in ids)
                {
                    var item = deviceItemFactory.CreateItem<ThemeDeviceItem>(id);

                    AllDevices.Add(item);

                    // SelectedDevices is empty at this point, so RefreshItem here only fills and
                    // checks the item.
                    RefreshItem(id);
                }
            }
            catch (Exception e)
            {
                // An exception stops population and leaves whatever items were already added.
                Log.Error(this, "Populate Device list.", e);
            }
        }

        /// <summary>
        /// Builds a fresh DeviceItem and copies its properties onto the existing ThemeDeviceItem,
        /// so the same instance stays in both lists. An unknown id is logged and ignored. An item
        /// that becomes incompatible is removed from the selection, but one that becomes compatible
        /// is not added back.
        /// </summary>
        private void RefreshItem(int deviceId)
        {
            if (AllDevices.Any(x => x.DeviceId == deviceId) == false)
            {
                Log.Debug(this, "Device is not inside the list.");
                return;
            }
            
            var item = AllDevices.First(x => x.DeviceId == deviceId);

            var device = deviceItemFactory.CreateItem<DeviceItem>(deviceId);
            CopyPropertiesTo(device, item);

            if (CheckIfDeviceIsCompatible(item) == false)
            {
                if (SelectedDevices.Contains(item))
                {
                    SelectedDevices.Remove(item);
                }
            }
        }

        public void RegisterMessages()
        {
            // With a null messenger, nothing is registered and no change updates arrive.
            messenger?.Register<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
        }

        public void UnregisterMessages()
        {
            messenger?.Unregister<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
        }

        /// <summary>
        /// Only online data changes are handled. Added or deleted devices appear only after the page reloads.
        /// </summary>
        private void OnDeviceChangedMessage(DbDeviceChangedMessage obj)
        {
            // Other change types are ignored.
            if (obj.DeviceChangeType == DeviceChangeType.OnlineDataChanged)
            {
                RefreshItem(obj.DeviceId);
            }
        }

        #region ISupportWizardNextCommand Support

        /// <summary>
        /// Next is enabled only while at least one device is selected.
        /// </summary>
        public bool CanGoForward => SelectedDevices.Count > 0;

        /// <summary>
        /// Leaves e untouched, so this page never cancels forward navigation.
        /// </summary>
        public void OnGoForward(CancelEventArgs e)
        {
        }

        #endregion

        #region ISupportWizardBackCommand Support

        /// <summary>
        /// Going back is always allowed, whatever the selection.
        /// </summary>
        public bool CanGoBack => true;

        public void OnGoBack(CancelEventArgs e)
        {
        }

        #endregion
    }
}
