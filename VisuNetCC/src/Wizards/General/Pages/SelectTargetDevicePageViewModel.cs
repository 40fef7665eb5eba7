/*
 * Backs a wizard page that lists every device in the database and lets the user pick target
 * devices. On load it resolves the database provider, messenger and item factory from IoC, and
 * checks whether the owning wizard may use write-filtered devices. It then rebuilds AllDevices,
 * preselects compatible devices whose ids the parent wizard already holds, and subscribes to
 * device-change messages. While the page is shown, online-data changes update the matching item in
 * place and drop it from the selection if it is no longer compatible. On Next the chosen ids go to
 * the parent, together with the matching database rows as working copies.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using DevExpress.Data.Filtering;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Data;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Interfaces;
using DeviceModel = VisuNetCC.Db.Models.DeviceModel;

namespace VisuNetCC.Wizards.General.Pages
{
    public class SelectTargetDevicePageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand, IDbDataAware
    {
        /// <summary>
        /// Resolved from IoC in OnLoaded rather than in the constructor, so these stay null until
        /// the page has been loaded.
        /// </summary>
        private IDbProvider dbProvider;
        /// <summary>
        /// Wizard types allowed to target devices whose write filter is enabled; matched by exact
        /// runtime type, so a subclass of one of these wizards is not included.
        /// </summary>
        private readonly List<Type> writeFilterWhiteList;
        private IMessenger messenger;
        private IDeviceItemFactory deviceItemFactory;
        /// <summary>
        /// Set only in OnLoaded; stays false when there is no Parent, which makes IsCompatible
        /// reject write-filtered devices.
        /// </summary>
        public bool IsWizardOnWriteFilterWhitelist { get; private set; }



        /// <summary>
        /// One DeviceItem per database device id; SelectedDevices holds references to these same
        /// instances, which RefreshItem relies on when it calls Contains.
        /// </summary>
        public ObservableCollection<DeviceItem> AllDevices { get; } = new ObservableCollection<DeviceItem>();

        public ObservableCollection<DeviceItem> SelectedDevices { get; } = new ObservableCollection<DeviceItem>();


        public SelectTargetDevicePageViewModel()
        {
            ShowNextButton = true;
            ShowCancelButton = true;

            writeFilterWhiteList = new List<Type>();
            writeFilterWhiteList.Add(typeof(Download.DownloadWizardViewModel));

            writeFilterWhiteList.Add(typeof(Restart.RestartWizardViewModel));
            writeFilterWhiteList.Add(typeof(Shutdown.ShutdownWizardViewModel));
        }


        public override void OnLoaded()
        {
            dbProvider = IoC.Instance.Get<IDbProvider>();
            messenger = IoC.Instance.Get<IMessenger>();
            deviceItemFactory = IoC.Instance.Get<IDeviceItemFactory>();

            // Check if the wizard may also use devices with activated writefilter
            if (Parent != null)
            {
                var wizardType = Parent.GetType();
                IsWizardOnWriteFilterWhitelist = writeFilterWhiteList.Contains(wizardType);
            }

            // Set Button visibility from action model
            if (PageButtonModel != null)
            {
                // Values from PageButtonModel replace the constructor defaults, including
                // ShowBackButton, which the constructor leaves unset.
                ShowNextButton = PageButtonModel.ShowNextButton;
                ShowBackButton = PageButtonModel.ShowBackButton;
                ShowCancelButton = PageButtonModel.ShowCancelButton;
            }

            // RefreshData must run before PreselectDevices, because preselection only matches ids
            // against items already in AllDevices.
            RefreshData();
            PreselectDevices();

            // Paired with UnregisterMessages in OnUnloaded.
            RegisterMessages();
        }

        public override void OnUnloaded()
        {
            // Failures are logged and swallowed; UnregisterMessages runs only if clearing the
            // lists succeeded.
            try
            {
                RemoveAllDevices();
                UnregisterMessages();
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not Unload view.", ex);
            }
        }

        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            // The parent's previous selection and working copies are replaced, not merged, so
            // choosing again after Back starts only from the current selection.
            Parent.SelectedDeviceIds.Clear();
            Parent.WorkingCopyDevices.Clear();
            foreach (var selectedDeviceItem in SelectedDevices)
            {
                Parent.SelectedDeviceIds.Add(selectedDeviceItem.DeviceId);
            }

            // Deferred query over SelectedDevices; it is evaluated inside the EF Core query below,
            // where Contains becomes the database filter on device ids.
            var selectedDevicesIdList = SelectedDevices.Select(x=>x.DeviceId);

            // Add WorkingCopy to Wizard
            using (var db = dbProvider.GetDb())
            {
                // OfflineData and OnlineData are included eagerly because ToList materializes the
                // entities, and they are used after the context is disposed.
                var selectedDevicesInDb = db.Devices.Include(x => x.OfflineData).Include(x => x.OnlineData).Where(x => selectedDevicesIdList.Contains(x.Id));

                Parent.WorkingCopyDevices.AddRange(selectedDevicesInDb.ToList());
            }


            // Called after both parent collections have been refilled, so the refresh sees the new
            // selection.
            Parent.RefreshActionModel();
        }


        /// <summary>
        /// A device is selectable only when it is online and, unless the wizard is whitelisted, its
        /// write filter is off. For example, an online device with its write filter on is accepted
        /// by the download wizard but rejected by any wizard not in the list, while an offline
        /// device is rejected in every case.
        /// </summary>
        public virtual bool IsCompatible(DeviceItem device)
        {
            return (device.OnlineStatus == ConnectionStatus.Online) && (IsWizardOnWriteFilterWhitelist || device.IsWriteFilterEnabled == false);
        }



        private void RemoveAllDevices()
        {
            SelectedDevices?.Clear();
            AllDevices?.Clear();
        }

        /// <summary>
        /// Copies each readable property of T onto the writable property of TU with the same name,
        /// using reflection on the static types T and TU. Matching is by name only, so a property
        /// type mismatch makes SetValue throw.
        /// </summary>
        private void CopyPropertiesTo<T, TU>(T source, TU dest)
        {
            var sourceProps = typeof(T).GetProperties().Where(x => x.CanRead).ToList();
            var destProps = typeof(TU).GetProperties().Where(x => x.CanWrite).ToList();

            foreach (var sourceProp in sourceProps)
            {
                if (destProps.Any(x => x.Name == sourceProp.Name))
                {
                    var p = destProps.First(x => x.Name == sourceProp.Name);
                    if (p.CanWrite)
                    { // check if the property can be set or no.
                        p.SetValue(dest, sourceProp.GetValue(source, null), null);
                    }
                }
            }

        }


        /// <summary>
        /// Re-selects devices whose ids the parent wizard already has, for example after Back, but
        /// only those that are still compatible. A duplicate id in SelectedDeviceIds adds the same
        /// device twice.
        /// </summary>
        private void PreselectDevices()
        {
            var wizard = Parent;
            if (wizard == null)
            {
                Log.Error(this, "The parent is null.");
                return;
            }

            foreach (var device in AllDevices)
            {
                foreach (var preselectedDeviceId in wizard.SelectedDeviceIds)
                {
                    if (device.DeviceId == preselectedDeviceId &&
                        IsCompatible(device))
                    {
                        SelectedDevices.Add(device);
                    }
                }
            }
        }



        private void ClearData()
        {
            AllDevices.Clear();
            SelectedDevices.Clear();
        }

        /// <summary>
        /// Reads only the ids inside the database context and builds each DeviceItem afterwards
        /// through the factory. If an exception occurs, it is logged, and AllDevices keeps whatever
        /// items were added before it.
        /// </summary>
        public void RefreshData()
        {
            ClearData();

            try
            {
                List<int> allIds;
                using (var db = dbProvider.GetDb())
                {
                    allIds = db.Devices.Select(x => x.Id).ToList();
                }

                foreach (var id in allIds)
                {
                    var item = deviceItemFactory.CreateItem<DeviceItem>(id);
                    AllDevices.Add(item);
                }
            }
            catch (Exception ex)
            {
                Log.Error(this, "Populate Device list.", ex);
            }
        }

        /// <summary>
        /// Ids not in AllDevices are ignored. The fresh factory item is never added; its values are
        /// copied into the existing instance, so bindings and SelectedDevices keep the same
        /// reference. A device that went offline, or became write-filtered in a wizard that is not
        /// whitelisted, is removed from the selection and is not re-added automatically.
        /// </summary>
        private void RefreshItem(int deviceId)
        {
            if (!AllDevices.Any(x => x.DeviceId == deviceId))
            {
                Log.Debug(this, "Device is not inside the list.");
                return;
            }

            var deviceItem = AllDevices.First(x => x.DeviceId == deviceId);
            var newItem = deviceItemFactory.CreateItem<DeviceItem>(deviceId);
            CopyPropertiesTo(newItem, deviceItem);

            if (!IsCompatible(deviceItem) && SelectedDevices.Contains(deviceItem))
            {
                SelectedDevices.Remove(deviceItem);
            }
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
        /// Only OnlineDataChanged is handled, so other change types leave the list unchanged.
        /// </summary>
        private void OnDeviceChangedMessage(DbDeviceChangedMessage obj)
        {
            if (obj.DeviceChangeType == DeviceChangeType.OnlineDataChanged)
            {
                RefreshItem(obj.DeviceId);
            }
        }

        /// <summary>
        /// Next is enabled only while at least one device is selected.
        /// </summary>
        public bool CanGoForward
        {
            get
            {
                return SelectedDevices.Count > 0;
            }
        }

        /// <summary>
        /// Empty; the selection is handed to the parent in OnInternalNext instead.
        /// </summary>
        public void OnGoForward(CancelEventArgs e)
        {
        }


        public bool CanGoBack
        {
            get
            {
                return true;
            }
        }

        public void OnGoBack(CancelEventArgs e)
        {
        }

    }
}
