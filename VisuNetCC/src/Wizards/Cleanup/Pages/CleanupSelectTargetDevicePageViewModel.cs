/*
 * Page where the user picks the devices a cleanup runs on. On load it lists every device id from
 * the database as a DiskDeviceItem and preselects those whose ids the parent wizard already holds.
 * It then listens for device-change messages to refresh single items in place. On Next it writes
 * the chosen ids and their database records, with offline data, back to the parent wizard and asks
 * it to rebuild its action model. Unloading stops the messages and empties both lists.
 */
using System;
using System.Windows;
using DevExpress.Mvvm;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Interfaces;

namespace VisuNetCC.Wizards.Cleanup.Pages
{
    public class CleanupSelectTargetDevicePageViewModel : PageViewModelBase, ISupportWizardNextCommand,
        ISupportWizardBackCommand, IDbDataAware
    {
        public ObservableCollection<DiskDeviceItem> AllDevices { get; } = new ObservableCollection<DiskDeviceItem>();

        public ObservableCollection<DiskDeviceItem> SelectedDevices { get; } =
            new ObservableCollection<DiskDeviceItem>();

        private IDbProvider dbProvider;
        private IMessenger messenger;
        private IDeviceItemFactory deviceItemFactory;

        #region Constructor

        public CleanupSelectTargetDevicePageViewModel()
        {
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        #endregion

        #region Event Handling

        public override void OnLoaded()
        {
            // Services are resolved here rather than in the constructor, and must be set before
            // RefreshData, which uses dbProvider and deviceItemFactory.
            dbProvider = IoC.Instance.Get<IDbProvider>();
            messenger = IoC.Instance.Get<IMessenger>();
            deviceItemFactory = IoC.Instance.Get<IDeviceItemFactory>();

            if (PageButtonModel != null)
            {
                ShowNextButton = PageButtonModel.ShowNextButton;
                ShowBackButton = PageButtonModel.ShowBackButton;
                ShowCancelButton = PageButtonModel.ShowCancelButton;
            }

            RefreshData();
            // Must follow RefreshData, since preselection only matches ids against items already
            // in AllDevices.
            PreselectDevices();

            // Registered after the lists are filled; a message for a device not in AllDevices is
            // only logged and ignored.
            RegisterMessages();
        }

        public override void OnUnloaded()
        {
            try
            {
                UnregisterMessages();
                ClearData();
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not Unload view.", e);
            }
        }

        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            // Both parent lists are emptied first so they hold exactly the current selection, not
            // entries from an earlier pass through this page.
            Parent.SelectedDeviceIds.Clear();
            Parent.WorkingCopyDevices.Clear();
            foreach (var d in SelectedDevices)
            {
                Parent.SelectedDeviceIds.Add(d.DeviceId);
            }

            var selectedDevicesIdList = SelectedDevices.Select(x => x.DeviceId);

            using (var db = dbProvider.GetDb())
            {
                // selectedDevicesIdList is a lazy query over SelectedDevices, used inside the
                // Where so Entity Framework filters by those ids; ToList on the next line runs the
                // query while the context is still open.
                var wcDevices = db.Devices.Include(x => x.OfflineData).Where(x => selectedDevicesIdList.Contains(x.Id));
                Parent.WorkingCopyDevices.AddRange(wcDevices.ToList());
            }

            // Called last, after the parent's ids and working copies are replaced, so the rebuilt
            // action model uses the new selection.
            Parent.RefreshActionModel();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies, by name, each readable property of T onto a writable property of TU with the
        /// same name. Properties come from the declared generic types, not the runtime types, and
        /// names with no match are skipped.
        /// </summary>
        private void CopyPropertiesTo<T, TU>(T source, TU dest)
        {
            // Omit unreadable properties of "source" and read-only properties of "destination".
            var sourceProps = typeof(T).GetProperties().Where(x => x.CanRead).ToList();
            var destProps = typeof(TU).GetProperties().Where(x => x.CanWrite).ToList();

            foreach (var sourceProp in sourceProps)
            {
                if (destProps.Any(x => x.Name == sourceProp.Name))
                {
                    var p = destProps.First(x => x.Name == sourceProp.Name);
                    if (p.CanWrite)
                    {
                        p.SetValue(dest, sourceProp.GetValue(source, null), null);
                    }
                }
            }
        }

        private void PreselectDevices()
        {
            var wizardViewModel = Parent;
            if (wizardViewModel == null)
            {
                Log.Error(this, "The parent is null.");
                return;
            }

            // Each device is compared with every selected id, so if an id appears twice in
            // SelectedDeviceIds the same item is added twice.
            foreach (var d in AllDevices)
            {
                foreach (var id in wizardViewModel.SelectedDeviceIds)
                {
                    if (d.DeviceId == id)
                    {
                        SelectedDevices.Add(d);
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
                //Get all devices
                List<int> allDevList = null;
                using (var db = dbProvider.GetDb())
                {
                    // Only the ids are read here; each item's data is built by the factory after
                    // the context is closed.
                    allDevList = db.Devices.Select(x => x.Id).ToList();
                }

                //Populate in ui list
                foreach (var devId in allDevList)
                {
                    var deviceItem = deviceItemFactory.CreateItem<DiskDeviceItem>(devId);
                    AllDevices.Add(deviceItem);
                }
            }
            catch (Exception ex)
            {
                // After an error, AllDevices keeps whatever items were added before it failed.
                Log.Error(this, "Populate Device list.", ex);
            }
        }

        /// <summary>
        /// Builds a fresh item from the factory and copies its values onto the existing object. The
        /// instance held in AllDevices, and possibly in SelectedDevices, stays the same and only
        /// its property values change.
        /// </summary>
        private void RefreshItem(int deviceId)
        {
            var inList = AllDevices.Any(x => x.DeviceId == deviceId);
            if (!inList)
            {
                Log.Debug(this, "Device is not inside the list.");
                return;
            }

            //Get Viewmodel from List
            var oldDeviceItem = AllDevices.First(x => x.DeviceId == deviceId);

            //Create new item
            var newDeviceItem = deviceItemFactory.CreateItem<DiskDeviceItem>(deviceId);

            //Change properties
            CopyPropertiesTo(newDeviceItem, oldDeviceItem);
        }

        public void RegisterMessages()
        {
            messenger?.Register<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
        }

        public void UnregisterMessages()
        {
            messenger?.Unregister<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
        }

        /// <summary>
        /// Only online data changes cause a reload; all other change types are ignored here.
        /// </summary>
        private void OnDeviceChangedMessage(DbDeviceChangedMessage obj)
        {
            if (obj.DeviceChangeType == DeviceChangeType.OnlineDataChanged)
            {
                RefreshItem(obj.DeviceId);
            }
        }

        #endregion

        #region ISupportWizardNextCommand, ISupportWizardBackCommand

        public bool CanGoForward
        {
            get
            {
                // Going forward is allowed only with at least one selected device; zero blocks it.
                var deviceCount = SelectedDevices.Count;
                return deviceCount > 0;
            }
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
