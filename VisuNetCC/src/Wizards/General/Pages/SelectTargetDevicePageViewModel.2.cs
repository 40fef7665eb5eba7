/*
 * Backs a wizard page that lists every device in the database and lets the user pick the targets
 * for the wizard's action. OnLoaded resolves the database provider, messenger and item factory,
 * rebuilds AllDevices, reselects the ids already stored on the parent wizard when they pass
 * IsCompatible, and subscribes to device-change messages. Online-data change messages update
 * single items in place and drop selections that stop being compatible. On Next, the selected ids
 * and freshly loaded device records with offline and online data replace the contents of the
 * parent's SelectedDeviceIds and WorkingCopyDevices. OnUnloaded empties both lists and
 * unsubscribes.
 */
namespace VisuNetCC.Wizards.General.Pages
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using DataTypes.DeviceItems;
    using Db.Interfaces;
    using Db.Messages;
    using Db.Models;
    using Download;
    using DevExpress.Mvvm;
    using Infrastructure;
    using Infrastructure.DataTypes;
    using Microsoft.EntityFrameworkCore;
    using Restart;
    using Shutdown;

    public class SelectTargetDevicePageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand, IDbDataAware
    {
        #region Fields
        /// <summary>
        /// Resolved in OnLoaded and null before that, so RefreshData and OnInternalNext depend on
        /// OnLoaded having run.
        /// </summary>
        private IDbProvider dbProvider;

        /// <summary>
        /// Wizard view model types in which devices with an enabled write filter may still be
        /// selected. OnLoaded matches them against the parent by exact type.
        /// </summary>
        private readonly List<Type> writeFilterWhiteList = new List<Type>();

        private IMessenger messenger;

        private Interfaces.IDeviceItemFactory deviceItemFactory;

        #endregion

        #region Properties

        public ObservableCollection<DeviceItem> AllDevices { get; } = new ObservableCollection<DeviceItem>();

        /// <summary>
        /// Holds the same instances as AllDevices, not copies, so an item that RefreshItem updates
        /// in place is also updated here.
        /// </summary>
        public ObservableCollection<DeviceItem> SelectedDevices { get; } = new ObservableCollection<DeviceItem>();

        #endregion

        #region Construct
        public SelectTargetDevicePageViewModel()
        {
            // Next and Cancel are shown by default. OnLoaded replaces these values with those of
            // PageButtonModel when one is set.
            bool showNextButton = true;
            bool showCancelButton = true;

            ShowNextButton = showNextButton;
            ShowCancelButton = showCancelButton;

            // Register wizards with allowed write filter here.
            writeFilterWhiteList.Add(typeof(DownloadWizardViewModel));
            writeFilterWhiteList.Add(typeof(RestartWizardViewModel));
            writeFilterWhiteList.Add(typeof(ShutdownWizardViewModel));
        }

        /// <summary>
        /// Stays false unless OnLoaded finds the parent's exact runtime type in the whitelist. A
        /// type derived from a listed wizard does not match.
        /// </summary>
        public bool IsWizardOnWriteFilterWhitelist { get; private set; }

        public override void OnLoaded()
        {
            this.dbProvider = IoC.Instance.Get<IDbProvider>();

            this.messenger = IoC.Instance.Get<IMessenger>();

            this.deviceItemFactory = IoC.Instance.Get<Interfaces.IDeviceItemFactory>();

            if (this.Parent != null)
            {
                var currentWizardType = this.Parent.GetType();

                this.IsWizardOnWriteFilterWhitelist = this.writeFilterWhiteList.Contains(currentWizardType);
            }

            if (this.PageButtonModel != null)
            {
                this.ShowNextButton = this.PageButtonModel.ShowNextButton;

                this.ShowBackButton = this.PageButtonModel.ShowBackButton;

                this.ShowCancelButton = this.PageButtonModel.ShowCancelButton;
            }

            // RefreshData must run before PreselectDevices, which only picks from AllDevices.
            // Subscribing comes last, after the list that RefreshItem searches exists.
            this.RefreshData();

            this.PreselectDevices();

            this.RegisterMessages();
        }

        public override void OnUnloaded()
        {
            try
            {
                this.RemoveAllDevices();

                this.UnregisterMessages();
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so unloading the page continues.
                Log.Error(this, "Could not Unload view.", ex);
            }
        }

        #endregion

        #region Overrides
        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            // Both parent lists are cleared first. Returning with Back and pressing Next again
            // then replaces the earlier choice instead of appending to it.
            this.Parent.SelectedDeviceIds.Clear();
            this.Parent.WorkingCopyDevices.Clear();
            
            foreach (var device in this.SelectedDevices)
            {
                this.Parent.SelectedDeviceIds.Add(device.DeviceId);
            }

            // A deferred query over SelectedDevices that serves as the id filter of the database
            // query below. For example, selected ids 3 and 7 load exactly those two device rows
            // together with their offline and online data.
            var selectedDevicesIdList = this.SelectedDevices.Select(x => x.DeviceId);

            using (var db = this.dbProvider.GetDb())
            {
                var devices = db.Devices
                    .Include(x => x.OfflineData)
                    .Include(x => x.OnlineData)
                    .Where(x => selectedDevicesIdList.Contains(x.Id))
                    .ToList();

                this.Parent.WorkingCopyDevices.AddRange(devices);
            }

            // Called only after both parent lists hold the new selection.
            this.Parent.RefreshActionModel();
        }

        /// <summary>
        /// A device is selectable only when it is online. An enabled write filter also excludes it
        /// unless the wizard is whitelisted. For example, an online device with the write filter on
        /// is compatible in the restart wizard but not in a wizard missing from the whitelist. The
        /// method is virtual, so derived pages can apply other rules.
        /// </summary>
        public virtual bool IsCompatible(DeviceItem device)
        {
            return device.OnlineStatus == ConnectionStatus.Online
                   && (this.IsWizardOnWriteFilterWhitelist || !device.IsWriteFilterEnabled);
        }

        #endregion

        #region Logic
        private void RemoveAllDevices()
        {
            this.SelectedDevices?.Clear();

            this.AllDevices?.Clear();
        }

        /// <summary>
        /// Uses reflection to copy each readable public property of T to the writable public
        /// property of TU with the same name, so the destination object keeps its identity.
        /// RefreshItem passes DeviceItem as both types, so every public property that is both
        /// readable and writable is copied.
        /// </summary>
        private void CopyPropertiesTo<T, TU>(T source, TU dest)
        {
            var sourceProps = typeof(T).GetProperties().Where(x => x.CanRead).ToList();
            var destProps = typeof(TU).GetProperties().Where(x => x.CanWrite).ToList();

            // iterate over the source properties
            foreach (var sourceProp in sourceProps)
            {
                // get in the destination properties
                if (destProps.Any(x => x.Name == sourceProp.Name))
                {
                    // find the property
                    var p = destProps.First(x => x.Name == sourceProp.Name);
                    if (p.CanWrite)
                    {
                        // check for destination writability and assign
                        p.SetValue(dest, sourceProp.GetValue(source, null), null);
                    }
                }
            }
        }

        /// <summary>
        /// Restores the selection stored on the parent wizard, for example after going back to this
        /// page. Only devices that exist in AllDevices and currently pass IsCompatible are
        /// selected; ids with no matching or compatible device are ignored.
        /// </summary>
        private void PreselectDevices()
        {
            if (this.Parent == null)
            {
                Log.Error(this, "The parent is null.");

                return;
            }

            foreach (var deviceInList in this.AllDevices)
            {
                foreach (var deviceId in this.Parent.SelectedDeviceIds)
                {
                    if (deviceInList.DeviceId != deviceId)
                    {
                        continue;
                    }

                    if (this.IsCompatible(deviceInList))
                    {
                        this.SelectedDevices.Add(deviceInList);
                    }
                }
            }
        }

        #endregion

        #region Data loading
        private void ClearData()
        {
            this.AllDevices.Clear();
            this.SelectedDevices.Clear();
        }

        /// <summary>
        /// Rebuilds AllDevices with one factory-made item per device id in the database and empties
        /// the selection. Errors are logged, and any items added before the failure remain in the
        /// list.
        /// </summary>
        public void RefreshData()
        {
            ClearData();
            
            try
            {
                var deviceIdList = new List<int>();

                using (var db = this.dbProvider.GetDb())
                {
                    // Only ids are read here; the factory in the loop below supplies each item's
                    // content.
                    deviceIdList = db.Devices.Select(x => x.Id).ToList();
                }

                foreach (var deviceId in deviceIdList)
                {
                    var deviceItem = this.deviceItemFactory.CreateItem<DeviceItem>(deviceId);
                    this.AllDevices.Add(deviceItem);
                }
            }
            catch (Exception ex)
            {
                Log.Error(this, "Populate Device list.", ex);
            }
        }

        /// <summary>
        /// This function is used during DB-Data-Changed notifications and must not refresh the complete list!
        /// </summary>
        private void RefreshItem(int deviceId)
        {
            // Unknown ids return early, so a message can never add a device to the list.
            var isInList = this.AllDevices.Any(x => x.DeviceId == deviceId);

            if (!isInList)
            {
                Log.Debug(this, "Device is not inside the list.");

                return;
            }

            var deviceItemInList = this.AllDevices.First(x => x.DeviceId == deviceId);
            
            // A new item is built and its values are copied into the existing one instead of
            // replacing it. Bindings and the reference held in SelectedDevices therefore stay
            // valid.
            var refreshedItem = this.deviceItemFactory.CreateItem<DeviceItem>(deviceId);
            
            this.CopyPropertiesTo(refreshedItem, deviceItemInList);

            // A selected device that is no longer compatible, such as one that went offline, is
            // deselected. A device that becomes compatible is not selected automatically.
            if (!IsCompatible(deviceItemInList))
            {
                if (this.SelectedDevices.Contains(deviceItemInList))
                {
                    this.SelectedDevices.Remove(deviceItemInList);
                }
            }
        }

        #endregion

        #region Messages & Notifications

        public void RegisterMessages()
        {
            // Does nothing when the messenger was not resolved. The recipient and handler must
            // match those passed to Unregister.
            this.messenger?.Register<DbDeviceChangedMessage>(this, this.OnDeviceChangedMessage);
        }

        public void UnregisterMessages()
        {
            this.messenger?.Unregister<DbDeviceChangedMessage>(this, this.OnDeviceChangedMessage);
        }

        private void OnDeviceChangedMessage(DbDeviceChangedMessage obj)
        {
            // Only online data changes are handled. Added or removed devices appear only after
            // RefreshData.
            if (obj.DeviceChangeType == DeviceChangeType.OnlineDataChanged)
            {
                this.RefreshItem(obj.DeviceId);
            }
        }

        #endregion

        #region DevExpress Implementations
        public bool CanGoForward
        {
            // Next is enabled only when at least one device is selected. The selection itself is
            // transferred in OnInternalNext, not in OnGoForward.
            get { return this.SelectedDevices.Count > 0; }
        }

        public void OnGoForward(CancelEventArgs e)
        {
        }

        public bool CanGoBack
        {
            get { return true; }
        }

        public void OnGoBack(CancelEventArgs e)
        {
        }

        #endregion
    }
}
