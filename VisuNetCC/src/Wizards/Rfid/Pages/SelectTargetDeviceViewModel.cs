/*
 * Backs the wizard page where target devices are chosen. On load it rebuilds AllDevices from every
 * device id in the database, keeping those the factory reports online. Each device is evaluated
 * for shell version support, RFID reader detection and license, and devices the parent wizard had
 * already picked are re-selected if still compatible. While loaded, the page listens for device
 * change messages and re-evaluates the affected entry, dropping it from SelectedDevices when it
 * stops being compatible. Next replaces the parent's selected ids with the current selection.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs;
using VisuNetCC.Interfaces;
using VisuNetCC.Models;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Properties;
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.ServiceClient;

namespace VisuNetCC.Wizards.Rfid.Pages
{
    public class SelectTargetDeviceViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand, IDbDataAware
    {
        private IDbProvider dbProvider;
        private IDeviceItemFactory deviceItemFactory;
        private IMessenger messenger;
        private IDispatcher dispatcherService;
        private LicenseChecker licenseChecker;

        public ObservableCollection<RfidDeviceItem> AllDevices { get; } = new ObservableCollection<RfidDeviceItem>();

        public ObservableCollection<RfidDeviceItem> SelectedDevices { get; } = new ObservableCollection<RfidDeviceItem>();

        public SelectTargetDeviceViewModel()
        {
            ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        public override void OnLoaded()
        {
            Parent.RefreshActionModel();
            dbProvider = IoC.Instance.Get<IDbProvider>();
            messenger = IoC.Instance.Get<IMessenger>();
            deviceItemFactory = IoC.Instance.Get<IDeviceItemFactory>();
            dispatcherService = IoC.Instance.Get<IDispatcher>();
            licenseChecker = IoC.Instance.Get<LicenseChecker>();
            // PreselectDevices reads the populated AllDevices. OnUnloaded undoes the message
            // registration made here.
            RefreshData();
            PreselectDevices();
            RegisterMessages();
        }

        

        public override void OnUnloaded()
        {
            // A failure while unregistering is logged rather than thrown, so unloading the view
            // continues.
            try
            {
                UnregisterMessages();
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not Unload view.", ex);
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

            // Each device is compared against every stored id, so a device whose id appears twice
            // in SelectedDeviceIds is added twice. Ids of devices not in AllDevices, such as
            // offline ones, are dropped.
            foreach (var device in AllDevices)
            {
                foreach (var id in wizardViewModel.SelectedDeviceIds)
                {
                    if (device.DeviceId == id && IsDeviceCompatible(device))
                    {
                        SelectedDevices.Add(device);
                    }
                }
            }
        }

        /// <summary>
        /// Only devices already listed are refreshed, so change messages for devices that were
        /// offline at load never add them. Fresh data is built as a plain DeviceItem and copied
        /// onto the existing RfidDeviceItem. This keeps the same instance that the lists and
        /// bindings hold.
        /// </summary>
        private void RefreshItem(int deviceId)
        {
            if (AllDevices.All(x => x.DeviceId != deviceId))
            {
                Log.Debug(this, "Device is not inside the list.");
                return;
            }
            var item = AllDevices.First(x => x.DeviceId == deviceId);
            var src = deviceItemFactory.CreateItem<DeviceItem>(deviceId);
            CopyPropertiesTo(src, item);
            // An item that stops being compatible is removed from the selection, which can turn
            // CanGoForward false.
            if (!IsDeviceCompatible(item))
            {
                if (SelectedDevices.Contains(item))
                {
                    SelectedDevices.Remove(item);
                }
            }
        }

        /// <summary>
        /// Writes the shell, reader and license verdicts and their messages onto the item, then
        /// returns its IsCompatible result. The shell verdict comes from VersionCapabilityTester
        /// using the service and shell versions. The reader message depends on the
        /// IsRfidReaderCompatible value already on the item. The license verdict comes from
        /// LicenseChecker for the device id.
        /// </summary>
        private bool IsDeviceCompatible(RfidDeviceItem deviceItem)
        {
            if (deviceItem.OnlineStatus != ConnectionStatus.Online)
            {
                var message = Strings.RfidWizardSelectTargetDevice_DeviceNotOnline_Message;
                deviceItem.IsLicenseCompatibleMessage =
                    deviceItem.IsRfidReaderCompatibleMessage =
                        deviceItem.IsShellCompatibleMessage = message;

                deviceItem.IsLicenseCompatible =
                    deviceItem.IsRfidReaderCompatible=
                        deviceItem.IsShellCompatible = VersionCompatibility.NotCompatible;
            }

            var versionCapabilityTester = new VersionCapabilityTester(
                deviceItem.ServiceVersion,
                deviceItem.ShellVersion);
            var isShellCompatible = versionCapabilityTester.SupportsRfidReader();
            deviceItem.IsShellCompatible = isShellCompatible
                ? VersionCompatibility.CompatibleVersion
                : VersionCompatibility.NotCompatible;
            deviceItem.IsShellCompatibleMessage = isShellCompatible
                ? Strings.RfidWizardSelectTargetDialog_ShellCompatibleText
                : Strings.RfidWizardSelectTargetDialog_ShellUnsupportedText;

            if (deviceItem.IsRfidReaderCompatible == VersionCompatibility.CompatibleVersion)
            {
                deviceItem.IsRfidReaderCompatibleMessage = deviceItem.RfidReaderName;
            }
            else
            {
                deviceItem.IsRfidReaderCompatibleMessage = Strings.RfidWizardSelectTargetDialog_NoReaderDetectedText;
            }

            if (licenseChecker.RmHasCCLicense(deviceItem.DeviceId))
            {
                deviceItem.IsLicenseCompatible = VersionCompatibility.CompatibleVersion;
                deviceItem.IsLicenseCompatibleMessage = Strings.RfidWizardSelectTargetDevice_CCLicense_Message;
            }
            else
            {
                deviceItem.IsLicenseCompatible = VersionCompatibility.NotCompatible;
                deviceItem.IsLicenseCompatibleMessage = Strings.RfidWizardSelectTargetDevice_NoCCLicense_Message;
            }
            
            
            return deviceItem.IsCompatible;
        }

        private void ClearData()
        {
            // Clearing goes through the dispatcher service, since both collections are shown in
            // the view.
            dispatcherService.Invoke(() =>
            {
                AllDevices.Clear();
                SelectedDevices.Clear();
            });
        }

        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {

            // The parent's id list is rebuilt from scratch, so devices deselected on this page no
            // longer reach the action model. The working copy list is emptied alongside it.
            Parent.SelectedDeviceIds.Clear();
            Parent.WorkingCopyDevices.Clear();
            foreach (var deviceItem in SelectedDevices)
            {
                Parent.SelectedDeviceIds.Add(deviceItem.DeviceId);
            }
            Parent.RefreshActionModel();
        }

        /// <summary>
        /// Copies every readable public property of T onto the writable property of TU with the
        /// same name. It uses the static type arguments, not the runtime types. Properties of TU
        /// without a namesake in T keep their values, and a same-named property of an incompatible
        /// type makes SetValue throw.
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
                    var destProp = destProps.First(x => x.Name == sourceProp.Name);
                    if (destProp.CanWrite)
                    {
                        destProp.SetValue(dest, sourceProp.GetValue(source, null), null);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the view by repopulating the list of devices. Fetches data from the database.
        /// </summary>
        public void RefreshData()
        {
            ClearData();
            try
            {
                List<int> devices = null;
                // Only the ids are read inside the using block, so the database context is
                // disposed before the factory builds each item.
                using (var db = dbProvider.GetDb())
                {
                    devices = db.Devices.Select(x => x.Id).ToList();
                }

                var devicesToAdd = new List<RfidDeviceItem>();
                foreach (var id in devices)
                {
                    var deviceItem = deviceItemFactory.CreateItem<RfidDeviceItem>(id);
                    // Only devices the factory reports as online are listed.
                    if (deviceItem.OnlineStatus == ConnectionStatus.Online)
                    {
                        devicesToAdd.Add(deviceItem);
                    }

                }

                foreach (var item in devicesToAdd)
                {
                    AllDevices.Add(item);
                    // Each item is added before RefreshItem runs, because RefreshItem ignores ids
                    // not already in AllDevices.
                    RefreshItem(item.DeviceId);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and leaves AllDevices holding whatever was added before
                // it.
                Log.Error(this, "Populate Device list.", ex);
            }
        }

        /// <summary>
        /// Register all messages
        /// </summary>
        public void RegisterMessages()
        {
            messenger?.Register<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
        }

        public void UnregisterMessages()
        {
            messenger?.Unregister<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
        }

        private void OnDeviceChangedMessage(DbDeviceChangedMessage obj)
        {
            // Only online-data changes trigger a re-evaluation; other change types are ignored.
            if (obj.DeviceChangeType == DeviceChangeType.OnlineDataChanged)
            {
                Log.Debug(this, $"OnDeviceChangedMessage for device: {obj.DeviceId} with {obj.DeviceChangeType == DeviceChangeType.OnlineDataChanged}");
                RefreshItem(obj.DeviceId);
            }
        }

        public bool CanGoForward => SelectedDevices.Count > 0;

        public void OnGoForward(CancelEventArgs e)
        {
        }

        public bool CanGoBack => true;

        public void OnGoBack(CancelEventArgs e)
        {
        }
    }
}
