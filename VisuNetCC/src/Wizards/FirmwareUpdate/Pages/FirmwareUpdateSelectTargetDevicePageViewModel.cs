/*
 * Lists every device in the database as a FirmwareUpdateDeviceItem, checks each one against the
 * firmware update chosen earlier in the wizard, and lets the user pick target devices. OnLoaded
 * gets the services from the IoC container and reads the action model from Parent. It then builds
 * and validates the list, reselects previously chosen IDs that passed, and subscribes to
 * device-change messages. Six checks write a status and message pair onto each item, and a summary
 * folds them into ValidationStatus. When a listed device's online data changes, its item is
 * refreshed in place and re-validated. OnInternalNext writes the chosen IDs back to Parent and
 * loads the matching database rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Utils;
using DevExpress.Xpf.Grid;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Interfaces;
using VisuNetCC.Properties;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Wizards.FirmwareUpdate.Models;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.Wizards.FirmwareUpdate.Pages
{
    /// <summary>
    /// Wizard page view model; CanGoForward ties the Next command to having at least one selected
    /// device, while Back is always allowed.
    /// </summary>
    public class FirmwareUpdateSelectTargetDevicePageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand, IDbDataAware
    {
        /// <summary>
        /// Holds one item per device Id found in the database. RefreshData rebuilds it completely,
        /// while RefreshItem updates an existing item in place rather than replacing it.
        /// </summary>
        public ObservableCollection<FirmwareUpdateDeviceItem> AllDevices { get; } = new ObservableCollection<FirmwareUpdateDeviceItem>();

        /// <summary>
        /// Devices chosen as update targets, read by OnInternalNext. PreselectDevices only adds
        /// items whose ValidationStatus is OK, and RefreshItem removes an item once it stops being
        /// OK.
        /// </summary>
        public ObservableCollection<FirmwareUpdateDeviceItem> SelectedDevices { get; } = new ObservableCollection<FirmwareUpdateDeviceItem>();

        /// <summary>
        /// All three buttons start visible; OnLoaded replaces these defaults with PageButtonModel's
        /// values when that model is set.
        /// </summary>
        public FirmwareUpdateSelectTargetDevicePageViewModel()
        {
            ShowNextButton = true;
            ShowBackButton = true;
            ShowCancelButton = true;
        }

        #region selected flyout item

        private FirmwareUpdateDeviceItem selectedFlyoutFirmwareUpdateDevice;
        /// <summary>
        /// Device whose check results the detail flyout shows; the Flyout* properties below read
        /// from it and have no backing fields of their own.
        /// </summary>
        public FirmwareUpdateDeviceItem SelectedFlyoutFirmwareUpdateDevice
        {
            get => selectedFlyoutFirmwareUpdateDevice;
            set => SetProperty(ref selectedFlyoutFirmwareUpdateDevice, value, () =>
            {
                RaisePropertyChanged();
            });
        }

        /// <summary>
        /// Each Flyout pair forwards to the selected item, falling back to Unknown or an empty
        /// string when no item is selected, so the flyout bindings never read through a null item.
        /// </summary>
        public StatusIndicatorEnum FlyoutIsCommunicationStatusCompatible => SelectedFlyoutFirmwareUpdateDevice?.FlyoutIsCommunicationStatusCompatible ?? StatusIndicatorEnum.Unknown;

        public string FlyoutCommunicationStatusMessage => SelectedFlyoutFirmwareUpdateDevice?.FlyoutCommunicationStatusMessage ?? string.Empty;

        public StatusIndicatorEnum FlyoutIsWriteFilterCompatible => SelectedFlyoutFirmwareUpdateDevice?.FlyoutIsWriteFilterCompatible ?? StatusIndicatorEnum.Unknown;

        public string FlyoutWriteFilterMessage => SelectedFlyoutFirmwareUpdateDevice?.FlyoutWriteFilterMessage ?? string.Empty;

        public StatusIndicatorEnum FlyoutIsRMShellVersionCompatible => SelectedFlyoutFirmwareUpdateDevice?.FlyoutIsRMShellVersionCompatible ?? StatusIndicatorEnum.Unknown;

        public string FlyoutRMShellVersionMessage => SelectedFlyoutFirmwareUpdateDevice?.FlyoutRMShellVersionMessage ?? string.Empty;

        public StatusIndicatorEnum FlyoutIsOSVersionCompatible => SelectedFlyoutFirmwareUpdateDevice?.FlyoutIsOSVersionCompatible ?? StatusIndicatorEnum.Unknown;

        public string FlyoutOSVersionMessage => SelectedFlyoutFirmwareUpdateDevice?.FlyoutOSVersionMessage ?? string.Empty;

        public StatusIndicatorEnum FlyoutIsDiskSpaceCompatible => SelectedFlyoutFirmwareUpdateDevice?.FlyoutIsDiskSpaceCompatible ?? StatusIndicatorEnum.Unknown;

        public string FlyoutDiskSpaceMessage => SelectedFlyoutFirmwareUpdateDevice?.FlyoutDiskSpaceMessage ?? string.Empty;

        public StatusIndicatorEnum FlyoutIsCCLicenseCompatible => SelectedFlyoutFirmwareUpdateDevice?.FlyoutIsCCLicenseCompatible ?? StatusIndicatorEnum.Unknown;

        public string FlyoutCCLicenseMessage => SelectedFlyoutFirmwareUpdateDevice?.FlyoutCCLicenseMessage ?? string.Empty;

        #endregion selected flyout item

        #region IPageView

        /// <summary>
        /// These services stay null until OnLoaded resolves them; RefreshData, OnInternalNext and
        /// ValidateCCLicense depend on them, so none of those should run before the page is loaded.
        /// </summary>
        IDbProvider dbProvider;
        IMessenger messenger;
        IDeviceItemFactory deviceItemFactory;
        LicenseChecker licenseChecker;

        /// <summary>
        /// The order of steps matters. Model must be set before RefreshData, because every
        /// validator reads it. RefreshData must fill and validate AllDevices before
        /// PreselectDevices, which only accepts items already marked OK. Messages are registered
        /// last, so no change message can reach RefreshItem while the list is still being built.
        /// </summary>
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
            // A direct cast: if the parent's action model is not an ActionFirmwareUpdateModel this
            // throws, and OnLoaded has no catch around it.
            Model = (ActionFirmwareUpdateModel)Parent.ActionModel;
            RefreshData();
            PreselectDevices();
            RegisterMessages();
        }

        /// <summary>
        /// Failures are logged, not rethrown. Because the lists are cleared before unsubscribing,
        /// an exception while clearing would leave the message handler registered.
        /// </summary>
        public override void OnUnloaded()
        {
            try
            {
                RemoveAllDevices();
                UnregisterMessages();
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not unload view.", ex);
            }
        }

        /// <summary>
        /// Empties the selection before the full list, so the selection never holds an item that is
        /// no longer listed.
        /// </summary>
        private void RemoveAllDevices()
        {
            SelectedDevices?.Clear();
            AllDevices.Clear();
        }

        /// <summary>
        /// Validates each item in place; the items themselves carry the results, so nothing is
        /// returned.
        /// </summary>
        private void ValidateAllDevice()
        {
            foreach (var item in AllDevices)
            {
                ValidateDevice(item);
            }
        }

        /// <summary>
        /// The six checks run in a fixed order, and ValidationSummary must come last because it
        /// reads the six status fields the checks wrote. Each check mutates the same item and
        /// returns it, so the reassignments never change which object is used. A null item is only
        /// logged.
        /// </summary>
        private void ValidateDevice(FirmwareUpdateDeviceItem firmwareUpdateDevice)
        {
            if (firmwareUpdateDevice == null)
            {
                Log.Debug(this, "Device Item null.");
                return;
            }
            firmwareUpdateDevice = ValidateOnlineStatus(firmwareUpdateDevice);
            firmwareUpdateDevice = ValidateWriteFilter(firmwareUpdateDevice);
            firmwareUpdateDevice = ValidateRMShellVersion(firmwareUpdateDevice);
            firmwareUpdateDevice = ValidateOSVersion(firmwareUpdateDevice);
            firmwareUpdateDevice = ValidateDiskSpace(firmwareUpdateDevice);
            firmwareUpdateDevice = ValidateCCLicense(firmwareUpdateDevice);
            firmwareUpdateDevice = ValidationSummary(firmwareUpdateDevice);
        }

        /// <summary>
        /// OK only when OnlineStatus is exactly Online; every other connection state is a Fault.
        /// The message is the localized name of the status value, and any exception downgrades both
        /// fields to Unknown.
        /// </summary>
        private FirmwareUpdateDeviceItem ValidateOnlineStatus(FirmwareUpdateDeviceItem firmwareUpdateDevice)
        {
            try
            {
                firmwareUpdateDevice.FlyoutIsCommunicationStatusCompatible = firmwareUpdateDevice != null && firmwareUpdateDevice.OnlineStatus == ConnectionStatus.Online ? StatusIndicatorEnum.OK : StatusIndicatorEnum.Fault;
                firmwareUpdateDevice.FlyoutCommunicationStatusMessage = EnumLocalizerTypeConverterBase<ConnectionStatus>.ConvertToString(firmwareUpdateDevice.OnlineStatus);
            }
            catch (Exception ex)
            {
                Log.Debug(this, "Could not validate Online Status.", ex);
                firmwareUpdateDevice.FlyoutIsCommunicationStatusCompatible = StatusIndicatorEnum.Unknown;
                firmwareUpdateDevice.FlyoutCommunicationStatusMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutCommunicationStatus_Unknown;
            }
            return firmwareUpdateDevice;
        }

        /// <summary>
        /// An enabled write filter counts as a Fault and a disabled one as OK; there is no Unknown
        /// outcome except on an exception.
        /// </summary>
        private FirmwareUpdateDeviceItem ValidateWriteFilter(FirmwareUpdateDeviceItem firmwareUpdateDevice)
        {
            try
            {
                firmwareUpdateDevice.FlyoutIsWriteFilterCompatible = firmwareUpdateDevice.IsWriteFilterEnabled ? StatusIndicatorEnum.Fault : StatusIndicatorEnum.OK;
                firmwareUpdateDevice.FlyoutWriteFilterMessage = firmwareUpdateDevice.IsWriteFilterEnabled ? Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutWriteFilter_Fault : Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutWriteFilter_OK;
            }
            catch (Exception ex)
            {
                Log.Debug(this, "Could not validate write filter.", ex);
                firmwareUpdateDevice.FlyoutIsWriteFilterCompatible = StatusIndicatorEnum.Unknown;
                firmwareUpdateDevice.FlyoutWriteFilterMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutWriteFilter_Unknown;
            }
            return firmwareUpdateDevice;
        }

        /// <summary>
        /// Chooses the allowed shell major version from the ending of the firmware file name:
        /// "pfshell6" needs 6.x, "pf5.rmi" needs 5.x, "pf4.rmi" needs 4.x, each as the half-open
        /// range N.0 up to but excluding (N+1).0. For example, shell "5.2.1" with a pf5.rmi file is
        /// OK, but "6.0" with the same file is a Fault. A missing file name is a Fault, while an
        /// unrecognized ending gives Unknown_02.
        /// </summary>
        private FirmwareUpdateDeviceItem ValidateRMShellVersion(FirmwareUpdateDeviceItem firmwareUpdateDevice)
        {
            try
            {
                if (Model?.FirmwareUpdateFilePath?.Name == null)
                {
                    firmwareUpdateDevice.FlyoutIsRMShellVersionCompatible = StatusIndicatorEnum.Fault;
                    firmwareUpdateDevice.FlyoutRMShellVersionMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutMissingFile_Fault;
                    return firmwareUpdateDevice;
                }
                // EndsWith with a single string argument is case-sensitive, so a name ending in
                // "PF5.RMI" falls through to the final else and is reported as Unknown.
                if (Model.FirmwareUpdateFilePath.Name.EndsWith("pfshell6"))
                {
                    // Version.TryParse needs at least major and minor parts, so a shell version of
                    // "5" with no minor part fails to parse and yields Unknown_01 rather than a
                    // range check.
                    if (Version.TryParse(firmwareUpdateDevice.ShellVersion, out Version shellVersion))
                    {
                        if (shellVersion >= new Version(6, 0) && shellVersion < new Version(7, 0))
                        {
                            firmwareUpdateDevice.FlyoutIsRMShellVersionCompatible = StatusIndicatorEnum.OK;
                            firmwareUpdateDevice.FlyoutRMShellVersionMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutShellVersion_OK;
                        }
                        else
                        {
                            firmwareUpdateDevice.FlyoutIsRMShellVersionCompatible = StatusIndicatorEnum.Fault;
                            firmwareUpdateDevice.FlyoutRMShellVersionMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutShellVersion_Fault;
                        }
                    }
                    else
                    {
                        firmwareUpdateDevice.FlyoutIsRMShellVersionCompatible = StatusIndicatorEnum.Unknown;
                        firmwareUpdateDevice.FlyoutRMShellVersionMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutShellVersion_Unknown_01;
                    }
                }
                else if (Model.FirmwareUpdateFilePath.Name.EndsWith("pf5.rmi"))
                {
                    if (Version.TryParse(firmwareUpdateDevice.ShellVersion, out Version shellVersion))
                    {
                        if (shellVersion >= new Version(5, 0) && shellVersion < new Version(6, 0))
                        {
                            firmwareUpdateDevice.FlyoutIsRMShellVersionCompatible = StatusIndicatorEnum.OK;
                            firmwareUpdateDevice.FlyoutRMShellVersionMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutShellVersion_OK;
                        }
                        else
                        {
                            firmwareUpdateDevice.FlyoutIsRMShellVersionCompatible = StatusIndicatorEnum.Fault;
                            firmwareUpdateDevice.FlyoutRMShellVersionMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutShellVersion_Fault;
                        }
                    }
                    else
                    {
                        firmwareUpdateDevice.FlyoutIsRMShellVersionCompatible = StatusIndicatorEnum.Unknown;
                        firmwareUpdateDevice.FlyoutRMShellVersionMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutShellVersion_Unknown_01;
                    }
                }
                else if (Model.FirmwareUpdateFilePath.Name.EndsWith("pf4.rmi"))
                {
                    if (Version.TryParse(firmwareUpdateDevice.ShellVersion, out Version shellVersion))
                    {
                        if (shellVersion >= new Version(4, 0) && shellVersion < new Version(5, 0))
                        {
                            firmwareUpdateDevice.FlyoutIsRMShellVersionCompatible = StatusIndicatorEnum.OK;
                            firmwareUpdateDevice.FlyoutRMShellVersionMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutShellVersion_OK;
                        }
                        else
                        {
                            firmwareUpdateDevice.FlyoutIsRMShellVersionCompatible = StatusIndicatorEnum.Fault;
                            firmwareUpdateDevice.FlyoutRMShellVersionMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutShellVersion_Fault;
                        }
                    }
                    else
                    {
                        firmwareUpdateDevice.FlyoutIsRMShellVersionCompatible = StatusIndicatorEnum.Unknown;
                        firmwareUpdateDevice.FlyoutRMShellVersionMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutShellVersion_Unknown_01;
                    }
                }
                else
                {
                    firmwareUpdateDevice.FlyoutIsRMShellVersionCompatible = StatusIndicatorEnum.Unknown;
                    firmwareUpdateDevice.FlyoutRMShellVersionMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutShellVersion_Unknown_02;
                }
            }
            catch (Exception ex)
            {
                Log.Debug(this, "Could not validate RM Shell Version.", ex);
                firmwareUpdateDevice.FlyoutIsRMShellVersionCompatible = StatusIndicatorEnum.Unknown;
                firmwareUpdateDevice.FlyoutRMShellVersionMessage = "Could not validate RM Shell Version.";
            }
            return firmwareUpdateDevice;
        }

        /// <summary>
        /// The checks run in this order. A null supported-release list gives Unknown_01, and a
        /// device without ReleaseId gives Unknown_02. An empty list means no restriction and gives
        /// OK. Otherwise the device's ReleaseId must match one entry case-insensitively, for
        /// example "abc" matches "ABC", or the check is a Fault.
        /// </summary>
        private FirmwareUpdateDeviceItem ValidateOSVersion(FirmwareUpdateDeviceItem firmwareUpdateDevice)
        {
            try
            {
                if (Model.FirmwareUpdateInfo?.SupportedReleaseIds == null)
                {
                    firmwareUpdateDevice.FlyoutIsOSVersionCompatible = StatusIndicatorEnum.Unknown;
                    firmwareUpdateDevice.FlyoutOSVersionMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutOSVersion_Unknown_01;
                    return firmwareUpdateDevice;
                }

                if (firmwareUpdateDevice?.ReleaseId == null)
                {
                    firmwareUpdateDevice.FlyoutIsOSVersionCompatible = StatusIndicatorEnum.Unknown;
                    firmwareUpdateDevice.FlyoutOSVersionMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutOSVersion_Unknown_02;
                    return firmwareUpdateDevice;
                }

                // Comes after the ReleaseId check, so a device with no ReleaseId stays Unknown
                // even when the firmware accepts every release.
                if (Model.FirmwareUpdateInfo?.SupportedReleaseIds?.Count == 0)
                {
                    firmwareUpdateDevice.FlyoutIsOSVersionCompatible = StatusIndicatorEnum.OK;
                    firmwareUpdateDevice.FlyoutOSVersionMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutOSVersion_OK;
                    return firmwareUpdateDevice;
                }

                foreach (var supportedReleaseId in Model?.FirmwareUpdateInfo?.SupportedReleaseIds)
                {
                    if (string.Equals(firmwareUpdateDevice?.ReleaseId, supportedReleaseId, StringComparison.OrdinalIgnoreCase))
                    {
                        firmwareUpdateDevice.FlyoutIsOSVersionCompatible = StatusIndicatorEnum.OK;
                        firmwareUpdateDevice.FlyoutOSVersionMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutOSVersion_OK;
                        return firmwareUpdateDevice;
                    }
                }
                firmwareUpdateDevice.FlyoutIsOSVersionCompatible = StatusIndicatorEnum.Fault;
                firmwareUpdateDevice.FlyoutOSVersionMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutOSVersion_Fault;
                return firmwareUpdateDevice;
            }
            catch (Exception ex)
            {
                Log.Debug(this, "Could not validate OS Version.", ex);
                firmwareUpdateDevice.FlyoutIsOSVersionCompatible = StatusIndicatorEnum.Unknown;
                firmwareUpdateDevice.FlyoutOSVersionMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutOSVersion_Unknown_03;
            }
            return firmwareUpdateDevice;
        }

        /// <summary>
        /// Gives Unknown when there is no update info, the info file is missing, or the needed
        /// space is 0. It also gives Unknown when the device cannot report performance data. Only
        /// then is the needed space compared with the free space on the device's Windows partition.
        /// CustomWarningDiskSpace is true only in the Fault branch and is reset to false on every
        /// other path.
        /// </summary>
        private FirmwareUpdateDeviceItem ValidateDiskSpace(FirmwareUpdateDeviceItem firmwareUpdateDevice)
        {
            try
            {
                if (Model.FirmwareUpdateInfo == null || false == Model.FirmwareUpdateInfo.FirmwareInfoFileExists || Model.FirmwareUpdateInfo.NeededDiskSpace == 0)
                {
                    firmwareUpdateDevice.FlyoutIsDiskSpaceCompatible = StatusIndicatorEnum.Unknown;
                    firmwareUpdateDevice.FlyoutDiskSpaceMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutDiskSpace_Unknown_01;
                    firmwareUpdateDevice.CustomWarningDiskSpace = false;
                    return firmwareUpdateDevice;
                }

                if (false == firmwareUpdateDevice.SupportsPerformanceData)
                {
                    firmwareUpdateDevice.FlyoutIsDiskSpaceCompatible = StatusIndicatorEnum.Unknown;
                    firmwareUpdateDevice.FlyoutDiskSpaceMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutDiskSpace_Unknown_02;
                    firmwareUpdateDevice.CustomWarningDiskSpace = false;
                    return firmwareUpdateDevice;
                }

                // A strict comparison: with 4000 needed and 3500 available the check is a Fault,
                // while 4000 needed and exactly 4000 available is still OK.
                if (Model.FirmwareUpdateInfo.NeededDiskSpace > firmwareUpdateDevice?.WindowsPartitionAvailable)
                {
                    firmwareUpdateDevice.FlyoutIsDiskSpaceCompatible = StatusIndicatorEnum.Fault;
                    firmwareUpdateDevice.FlyoutDiskSpaceMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutDiskSpace_Fault;
                    firmwareUpdateDevice.CustomWarningDiskSpace = true;
                }
                else
                {
                    firmwareUpdateDevice.FlyoutIsDiskSpaceCompatible = StatusIndicatorEnum.OK;
                    firmwareUpdateDevice.FlyoutDiskSpaceMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutDiskSpace_OK;
                    firmwareUpdateDevice.CustomWarningDiskSpace = false;
                }
            }
            catch (Exception ex)
            {
                Log.Debug(this, "Could not validate disk space.", ex);
                firmwareUpdateDevice.FlyoutIsDiskSpaceCompatible = StatusIndicatorEnum.Unknown;
                firmwareUpdateDevice.FlyoutDiskSpaceMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutDiskSpace_Unknown_03;
                firmwareUpdateDevice.CustomWarningDiskSpace = false;
            }


            return firmwareUpdateDevice;
        }

        /// <summary>
        /// Delegates the licence decision to LicenseChecker by device Id. Any exception thrown by
        /// that lookup is logged and turns the check into Unknown.
        /// </summary>
        private FirmwareUpdateDeviceItem ValidateCCLicense(FirmwareUpdateDeviceItem firmwareUpdateDevice)
        {
            try
            {
                if (licenseChecker.RmHasCCLicense(firmwareUpdateDevice.DeviceId))
                {
                    firmwareUpdateDevice.FlyoutIsCCLicenseCompatible = StatusIndicatorEnum.OK;
                    firmwareUpdateDevice.FlyoutCCLicenseMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutCCLicense_OK;
                }
                else
                {
                    firmwareUpdateDevice.FlyoutIsCCLicenseCompatible = StatusIndicatorEnum.Fault;
                    firmwareUpdateDevice.FlyoutCCLicenseMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutCCLicense_Fault;
                }
            }
            catch (Exception ex)
            {
                Log.Debug(this, "Could not validate CC License.", ex);
                firmwareUpdateDevice.FlyoutIsCCLicenseCompatible = StatusIndicatorEnum.Unknown;
                firmwareUpdateDevice.FlyoutCCLicenseMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutCCLicense_Unknown_01;
            }
            return firmwareUpdateDevice;
        }

        /// <summary>
        /// Only a Fault blocks a device: Unknown results are ignored here. For example, a device
        /// whose six checks are all Unknown still ends up with ValidationStatus OK and can be
        /// selected.
        /// </summary>
        private FirmwareUpdateDeviceItem ValidationSummary(FirmwareUpdateDeviceItem firmwareUpdateDevice)
        {
            try
            {
                if (firmwareUpdateDevice.FlyoutIsCommunicationStatusCompatible == StatusIndicatorEnum.Fault ||
                    firmwareUpdateDevice.FlyoutIsWriteFilterCompatible == StatusIndicatorEnum.Fault ||
                    firmwareUpdateDevice.FlyoutIsRMShellVersionCompatible == StatusIndicatorEnum.Fault ||
                    firmwareUpdateDevice.FlyoutIsOSVersionCompatible == StatusIndicatorEnum.Fault ||
                    firmwareUpdateDevice.FlyoutIsDiskSpaceCompatible == StatusIndicatorEnum.Fault ||
                    firmwareUpdateDevice.FlyoutIsCCLicenseCompatible == StatusIndicatorEnum.Fault)
                {
                    firmwareUpdateDevice.ValidationStatus = StatusIndicatorEnum.Fault;
                    firmwareUpdateDevice.ValidationMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_ValidationMessage_Fault;
                }
                else
                {
                    firmwareUpdateDevice.ValidationStatus = StatusIndicatorEnum.OK;
                    firmwareUpdateDevice.ValidationMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_ValidationMessage_OK;
                }
            }
            catch (Exception ex)
            {
                Log.Debug(this, "Could not get a summary", ex);
                firmwareUpdateDevice.ValidationStatus = StatusIndicatorEnum.Unknown;
                firmwareUpdateDevice.ValidationMessage = Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_ValidationMessage_Unknown;
            }

            return firmwareUpdateDevice;
        }

        #endregion

        /// <summary>
        /// Set once per load from Parent.ActionModel; the validators read its firmware file path
        /// and update info.
        /// </summary>
        public ActionFirmwareUpdateModel Model { get; private set; }

        /// <summary>
        /// Rebuilds Parent's selection from scratch. It clears both parent lists, adds the selected
        /// IDs in selection order, then loads the matching database devices with their OfflineData
        /// as working copies. Finally it assigns the ID list to the action model.
        /// </summary>
        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            Parent.SelectedDeviceIds.Clear();
            Parent.WorkingCopyDevices.Clear();

            foreach (var selectedDevice in SelectedDevices)
            {
                Parent.SelectedDeviceIds.Add(selectedDevice.DeviceId);
            }

            // Deferred LINQ over SelectedDevices; it is only enumerated when the query below runs.
            var selectedDevicesIdList = SelectedDevices.Select(x => x.DeviceId);

            using (var db = dbProvider.GetDb())
            {
                // ToList must run inside the using block, because the query only executes then and
                // needs the context that is still open.
                var workingCopyDevices = db.Devices.Include(x => x.OfflineData).Where(x => selectedDevicesIdList.Contains(x.Id));
                Parent.WorkingCopyDevices.AddRange(workingCopyDevices.ToList());
            }

            Parent.ActionModel.DeviceIds = Parent.SelectedDeviceIds;
        }

        /// <summary>
        /// Uses reflection over the public properties of the generic types T and TU. For each
        /// readable source property it looks for a writable destination property with the same name
        /// and assigns the value. Property types are not compared, so a same-named property of an
        /// incompatible type makes SetValue throw.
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
        /// Reselects devices whose IDs are already in Parent.SelectedDeviceIds, but only if their
        /// item validated OK; IDs that failed or are no longer listed are dropped silently. A
        /// duplicate ID in the parent list adds the same item twice.
        /// </summary>
        private void PreselectDevices()
        {
            var parent = Parent;
            if (parent == null)
            {
                Log.Error(this, "The parent is null.");
                return;
            }
            foreach (var item in AllDevices)
            {
                foreach (var preselectedDeviceId in parent.SelectedDeviceIds)
                {
                    if (item.DeviceId == preselectedDeviceId && item.ValidationStatus == StatusIndicatorEnum.OK)
                    {
                        SelectedDevices.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Clears both collections before RefreshData rebuilds the list, so no stale selection
        /// survives a reload.
        /// </summary>
        private void ClearData()
        {
            AllDevices.Clear();
            SelectedDevices.Clear();
        }

        /// <summary>
        /// Reads only the device IDs in a short-lived context that is closed before the factory
        /// builds each item. It then validates all items together. On an exception it logs and
        /// stops, leaving AllDevices with whatever items were added so far, possibly unvalidated.
        /// Callers wanting preselection must call PreselectDevices afterwards, since ClearData
        /// empties the selection.
        /// </summary>
        public void RefreshData()
        {
            ClearData();
            try
            {
                List<int> deviceIds = null;
                using (var db = dbProvider.GetDb())
                {
                    deviceIds = db.Devices.Select(x => x.Id).ToList();
                }
                foreach (var deviceId in deviceIds)
                {
                    var item = deviceItemFactory.CreateItem<FirmwareUpdateDeviceItem>(deviceId);
                    AllDevices.Add(item);
                }
                ValidateAllDevice();
            }
            catch (Exception ex)
            {
                Log.Error(this, "Populate Device list.", ex);
            }
        }

        /// <summary>
        /// Builds a fresh item through the factory and copies its values onto the existing
        /// instance, so the references held by SelectedDevices and the grid stay the same. It then
        /// re-validates, which overwrites any status fields that were copied across. A device that
        /// becomes OK is not added back to the selection; only a device that stops being OK is
        /// removed.
        /// </summary>
        private void RefreshItem(int deviceId)
        {
            if (false == AllDevices.Any(x => x.DeviceId == deviceId))
            {
                Log.Debug(this, "Device is not inside the list.");
                return;
            }
            var fwuItemDevice = AllDevices.First(x => x.DeviceId == deviceId);
            var dbDevice = deviceItemFactory.CreateItem<FirmwareUpdateDeviceItem>(deviceId);
            CopyPropertiesTo(dbDevice, fwuItemDevice);
            ValidateDevice(fwuItemDevice);
            if (fwuItemDevice.ValidationStatus != StatusIndicatorEnum.OK && SelectedDevices.Contains(fwuItemDevice))
            {
                SelectedDevices.Remove(fwuItemDevice);
            }
            RaisePropertiesChanged();
        }

        /// <summary>
        /// With the null-conditional call, nothing is registered before OnLoaded has resolved the
        /// messenger.
        /// </summary>
        public void RegisterMessages()
        {
            messenger?.Register<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
        }

        /// <summary>
        /// Must be given the same handler that was registered, so that OnUnloaded actually detaches
        /// this page.
        /// </summary>
        public void UnregisterMessages()
        {
            messenger?.Unregister<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
        }

        /// <summary>
        /// Reacts only to OnlineDataChanged for devices already in the list; messages about other
        /// devices, including new ones, are ignored until the next RefreshData.
        /// </summary>
        private void OnDeviceChangedMessage(DbDeviceChangedMessage obj)
        {
            if (obj.DeviceChangeType == DeviceChangeType.OnlineDataChanged &&
                AllDevices.Any(x => x.DeviceId == obj.DeviceId))
            {
                RefreshItem(obj.DeviceId);
            }
        }

        /// <summary>
        /// The Next button stays disabled until at least one device is selected.
        /// </summary>
        public bool CanGoForward => SelectedDevices.Count > 0;

        /// <summary>
        /// Leaves the event arguments untouched, so moving forward is never cancelled here; the
        /// selected IDs are handed over in OnInternalNext.
        /// </summary>
        public void OnGoForward(CancelEventArgs e)
        {

        }

        /// <summary>
        /// Going back is always allowed, whatever the current selection.
        /// </summary>
        public bool CanGoBack => true;

        public void OnGoBack(CancelEventArgs e)
        {

        }
    }
}
