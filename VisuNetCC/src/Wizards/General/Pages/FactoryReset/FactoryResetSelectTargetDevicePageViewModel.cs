/*
 * Wizard page that lists every device in the database, grades each one for factory reset and shell
 * compatibility, and lets the user pick target devices. OnLoaded resolves services from IoC, sets
 * the title from the parent's AutoRunType, rebuilds AllDevices, reselects compatible devices whose
 * IDs the parent already holds, and then subscribes to device-change messages. OnUnloaded reverses
 * this. While the page is loaded, an online-data change refreshes one item in place and drops it
 * from the selection if it is no longer compatible. On Next, the selection is written back to the
 * parent as IDs, as database entities with offline data, and as one empty auto-run script per
 * device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using RMShell.FactoryReset.Shared.Models.AutoRunScriptV2;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Interfaces;
using VisuNetCC.Models;
using VisuNetCC.Properties;
using VisuNetCC.Services;
using VisuNetCC.Wizards.General.Models.FactoryReset;
using VisuNetCC4.Shared;
using DeviceType = VisuNetCC.Infrastructure.DataTypes.DeviceType;

namespace VisuNetCC.Wizards.General.Pages.FactoryReset
{
    public class FactoryResetSelectTargetDevicePageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand, IDbDataAware
    {
        #region privates

        private string title;
        private IDbProvider dbProvider;
        private IMessenger messenger;
        private IDeviceItemFactory deviceItemFactory;

        /// <summary>
        /// PreselectDevices adds to SelectedDevices the same instances held in AllDevices, so
        /// RefreshItem can update an item in place and find it in the selection by reference.
        /// </summary>
        public ObservableCollection<VisuNetCC.DataTypes.DeviceItems.FactoryResetDeviceItem> AllDevices { get; } = new ObservableCollection<VisuNetCC.DataTypes.DeviceItems.FactoryResetDeviceItem>();
        public ObservableCollection<VisuNetCC.DataTypes.DeviceItems.FactoryResetDeviceItem> SelectedDevices { get; } = new ObservableCollection<VisuNetCC.DataTypes.DeviceItems.FactoryResetDeviceItem>();

        #endregion

        #region ctor

        public FactoryResetSelectTargetDevicePageViewModel()
        {
            ShowNextButton = true;
            ShowBackButton = true;
            ShowCancelButton = true;
        }

        #endregion

        #region properties
        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        #endregion

        #region methods

        public override void OnLoaded()
        {
            // These fields are only set here, so RefreshData and OnInternalNext depend on OnLoaded
            // having run first.
            dbProvider = IoC.Instance.Get<IDbProvider>();
            messenger = IoC.Instance.Get<IMessenger>();
            deviceItemFactory = IoC.Instance.Get<IDeviceItemFactory>();

            // When a PageButtonModel is supplied, it overrides the constructor's defaults of
            // showing all three buttons.
            if (PageButtonModel != null)
            {
                ShowNextButton = PageButtonModel.ShowNextButton;
                ShowBackButton = PageButtonModel.ShowBackButton;
                ShowCancelButton = PageButtonModel.ShowCancelButton;
            }

            // The cast throws InvalidCastException if Parent does not implement
            // IAutoRunScriptWizardViewModel. ApplyImage gets the target title, and every other
            // type gets the source title.
            if (((IAutoRunScriptWizardViewModel)Parent).AutoRunType == RMShell.FactoryReset.Shared.Models.AutoRunScriptV2.AutoRunTypeV2.ApplyImage)
            {
                Title = Properties.Strings.Wizard_SelectTargetDevicePageView_Title;
            }
            else
            {
                Title = Properties.Strings.Wizard_SelectTargetDevicePageView_SourceTitle;
            }

            // RefreshData must fill AllDevices before PreselectDevices matches the parent's IDs
            // against it. Registering last means change messages only reach a list that is already
            // populated.
            RefreshData();
            PreselectDevices();
            RegisterMessages();
        }

        public override void OnUnloaded()
        {
            // Exceptions are logged and not rethrown, so unloading a page never fails.
            try
            {
                UnregisterMessages();
                ClearData();
            }
            catch (Exception exception)
            {
                Log.Error(this, "Could not Unload view.", exception);
            }
        }

        /// <summary>
        /// Grades two independent tracks that each start as CompatibleVersion. Later checks
        /// overwrite earlier ones, so the last failing check decides both the message and the
        /// level. Both results are written onto the item before its IsCompatible property is
        /// returned.
        /// </summary>
        private bool IsCompatible(VisuNetCC.DataTypes.DeviceItems.FactoryResetDeviceItem item)
        {
            var factoryResetCompatibility = VersionCompatibility.CompatibleVersion;
            var serviceCompatibility = VersionCompatibility.CompatibleVersion;

            var factoryResetMessage = string.Empty;
            var serviceMessage = string.Empty;

            // A failed parse leaves shellVersion null, which skips the next block. A null or empty
            // ShellVersion also fails here.
            if (!Version.TryParse(item.ShellVersion, out var shellVersion))
            {
                serviceMessage = "Could not parse the Shell Version. Please update the RM Shell.";
                serviceCompatibility = VersionCompatibility.NotCompatible;
            }

            if (shellVersion != null)
            {
                if (shellVersion == new Version(5, 3, 0, 928))
                {
                    serviceMessage = "This Shell Version is incompatible with Bluetooth and Wifi Modules. Update the Shell to get compatible.";
                    serviceCompatibility = VersionCompatibility.UnsupportedExceptContainerMode;
                }
            }

            if (string.IsNullOrWhiteSpace(item.CurrentServiceVersion))
            {
                factoryResetMessage = "Could not get the Service Version. Turn the device on or update the RM Shell.";
                factoryResetCompatibility = VersionCompatibility.NotCompatible;
            }

            // An empty FactoryResetVersion also fails the parse below, so that parse message
            // replaces this one.
            if (string.IsNullOrWhiteSpace(item.FactoryResetVersion))
            {
                factoryResetMessage = "Could not get the Factory Reset Version. Please update the RM Shell.";
                factoryResetCompatibility = VersionCompatibility.NotCompatible;
            }

            if (!Version.TryParse(item.FactoryResetVersion, out var factoryResetVersion))
            {
                factoryResetMessage = "Could not parse the Factory Reset Version. Please update the RM Shell.";
                factoryResetCompatibility = VersionCompatibility.NotCompatible;
            }

            if (factoryResetVersion != null)
            {
                if (factoryResetVersion == new Version(6, 0, 0, 218))
                {
                    factoryResetMessage = "This Factory Reset Version is incompatible with Bluetooth and Wifi Modules. Update the Factory Reset to get compatible.";
                    factoryResetCompatibility = VersionCompatibility.UnsupportedExceptContainerMode;
                }

                if (factoryResetVersion < new Version(6, 0, 0, 0))
                {
                    factoryResetMessage = "Factory Reset Version is not compatible. Please update the Factory Reset.";
                    factoryResetCompatibility = VersionCompatibility.NotCompatible;
                }
            }

            if (!Version.TryParse(item.CurrentServiceVersion, out var serviceVersion))
            {
                serviceMessage = "Could not parse the Service Version. Please update the RM Shell.";
                serviceCompatibility = VersionCompatibility.NotCompatible;
            }

            if (serviceVersion != null)
            {
                // new Version(2, 3) has undefined Build and Revision (-1), which compare below 0.
                // So "2.3.0" passes, while "2.2.9" fails.
                if (serviceVersion < new Version(2, 3))
                {
                    serviceMessage = $"RM Shell is not compatible. Please update the RM Shell. Expected Service Version >= 2.3. Your Service Version {serviceVersion} ";
                    serviceCompatibility = VersionCompatibility.NotCompatible;
                }
            }

            // Checked last, so being offline overrides every earlier result on both tracks.
            if (item.OnlineStatus != ConnectionStatus.Online)
            {
                factoryResetMessage = "The device has to be online.";
                serviceMessage = "The device has to be online.";
                factoryResetCompatibility = VersionCompatibility.NotCompatible;
                serviceCompatibility = VersionCompatibility.NotCompatible;
            }

            // A compatible track gets a fixed message; otherwise the track keeps the message from
            // its last failing check.
            if (factoryResetCompatibility == VersionCompatibility.CompatibleVersion)
            {
                item.IsFactoryResetCompatibleMessage = "Factory Reset is compatible.";
                item.IsFactoryResetCompatible = factoryResetCompatibility;
            }
            else
            {
                item.IsFactoryResetCompatibleMessage = factoryResetMessage;
                item.IsFactoryResetCompatible = factoryResetCompatibility;
            }

            if (serviceCompatibility == VersionCompatibility.CompatibleVersion)
            {
                item.IsShellCompatibleMessage = "Shell is compatible.";
                item.IsShellCompatible = serviceCompatibility;
            }
            else
            {
                item.IsShellCompatibleMessage = serviceMessage;
                item.IsShellCompatible = serviceCompatibility;
            }


            return item.IsCompatible;
        }

        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            // Both parent lists are rebuilt from scratch, so devices chosen on an earlier pass are
            // dropped unless they are still selected.
            Parent.SelectedDeviceIds.Clear();
            Parent.WorkingCopyDevices.Clear();

            //copy selected
            foreach (var selectedDevice in SelectedDevices)
            {
                Parent.SelectedDeviceIds.Add(selectedDevice.DeviceId);
            }

            // The query is deferred; EF Core translates Contains over the ID list into a SQL IN
            // filter. ToList runs before the context is disposed.
            var selectedDevicesIdList = SelectedDevices.Select(x => x.DeviceId);
            using (var db = dbProvider.GetDb())
            {
                var query = db.Devices
                              .Include(x => x.OfflineData)
                              .Where(x => selectedDevicesIdList.Contains(x.Id));

                Parent.WorkingCopyDevices.AddRange(query.ToList());
            }

            ((IAutoRunScriptWizardViewModel)Parent).AutoRunScripts.Clear();
            // Clearing first discards earlier scripts. Each selected device then gets a wrapper
            // holding a new, empty AutoRunScriptV2 and its serial number.
            foreach (var device in SelectedDevices)
            {
                ((IAutoRunScriptWizardViewModel)Parent).AutoRunScripts.Add(new AutoRunScriptWrapper()
                                          {
                                              DeviceId = device.DeviceId,
                                              AutoRunScript = new AutoRunScriptV2(),
                                              SerialNumber = device.Serial,
                                          });
            }

            // Called only after IDs, entities and scripts are all rebuilt on the parent.
            Parent.RefreshActionModel();
        }

        /// <summary>
        /// Copies every readable property of the static type T onto the writable property of TU
        /// with the same name, matching by name only. If two properties share a name but not a
        /// type, SetValue throws.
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
                    if (p.CanWrite)
                    { // check if the property can be set or no.
                        p.SetValue(dest, sourceProp.GetValue(source, null), null);
                    }
                }

            }
        }

        /// <summary>
        /// Devices whose IDs the parent holds are reselected only if they still pass IsCompatible.
        /// A duplicate ID in SelectedDeviceIds would add the same device twice.
        /// </summary>
        private void PreselectDevices()
        {
            var wizardViewModel = Parent;

            if(wizardViewModel == null)
            {
                Log.Error(this, "The parent is null.");
                return;
            }

            foreach (var device in AllDevices)
            {
                foreach (var id in wizardViewModel.SelectedDeviceIds)
                {
                    if (device.DeviceId == id)
                    {
                        if (IsCompatible(device))
                        {
                            SelectedDevices.Add(device);
                        }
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
        /// Reads all device IDs in one short-lived context, then builds and grades each item
        /// through the factory outside it. If an exception occurs, it is logged and the list stays
        /// partially filled.
        /// </summary>
        public void RefreshData()
        {
            ClearData();

            try
            {
                //get the from db
                List<int> deviceIds = null;
                using (var db = dbProvider.GetDb())
                {
                    deviceIds = db.Devices.Select(x => x.Id).ToList();
                }

                foreach (var deviceId in deviceIds)
                {
                    var deviceItem = deviceItemFactory.CreateItem<VisuNetCC.DataTypes.DeviceItems.FactoryResetDeviceItem>(deviceId);
                    IsCompatible(deviceItem);

                    AllDevices.Add(deviceItem);
                }
            }
            catch (Exception exception)
            {
                Log.Error(this, "Populate Device list.", exception);
            }
        }

        /// <summary>
        ///     Reloads the data. Triggers the 'IsCommpatible' check.
        /// </summary>
        /// <param name="deviceId"></param>
        private void RefreshItem(int deviceId)
        {
            // IDs that are not listed are ignored, for example a message about a device added
            // after the last RefreshData.
            if (!AllDevices.Any(x => x.DeviceId == deviceId))
            {
                Log.Debug(this, "Device is not inside the list.");
                return;
            }

            var existingDevice = AllDevices.First(x => x.DeviceId == deviceId);
            var updatedItem = deviceItemFactory.CreateItem<VisuNetCC.DataTypes.DeviceItems.FactoryResetDeviceItem>(deviceId);
            // Fresh values are copied into the existing instance rather than replacing it, so
            // references held by SelectedDevices stay valid.
            CopyPropertiesTo(updatedItem, existingDevice);

            // Incompatible devices are deselected, but devices that become compatible are not
            // selected automatically.
            if (!IsCompatible(existingDevice))
            {
                if (SelectedDevices.Contains(existingDevice))
                {
                    SelectedDevices.Remove(existingDevice);
                }
            }
        }


        #endregion
        #region IDbDataAware

        public void RegisterMessages()
        {
            // Register and Unregister use the same handler. Before OnLoaded the messenger is null,
            // so both calls do nothing.
            messenger?.Register<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
        }

        public void UnregisterMessages()
        {
            messenger?.Unregister<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
        }

        private void OnDeviceChangedMessage(DbDeviceChangedMessage obj)
        {
            // Only OnlineDataChanged triggers a refresh; all other change types are ignored.
            if (obj.DeviceChangeType == DeviceChangeType.OnlineDataChanged)
            {
                RefreshItem(obj.DeviceId);
            }
        }

        #endregion
        #region ISupportWizardNextCommand

        /// <summary>
        /// Next is enabled only when at least one device is selected, while Back is always enabled.
        /// </summary>
        public bool CanGoForward => SelectedDevices.Count > 0;


        /// <summary>
        /// No checks run here, so moving forward is never cancelled from this page.
        /// </summary>
        public void OnGoForward(CancelEventArgs e)
        {
        }

        #endregion
        #region ISupportWizardBackCommand

        public bool CanGoBack => true;

        public void OnGoBack(CancelEventArgs e)
        {
        }

        #endregion
    }
}
