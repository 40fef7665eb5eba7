/*
 * Backs the wizard's summary page, which lists the devices chosen earlier and flags those the
 * current action cannot run on. OnLoaded resolves its services, takes the parent wizard's action
 * model, and builds one SummaryDeviceItem per selected device id. Each item is loaded from the
 * database and checked by CheckIfDeviceHasError, whose first failing check supplies the item's
 * error message; an empty message means no error. Description picks a heading from the action
 * model's exact type, and a property change is raised for it once the model is known.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Convert.Models;
using VisuNetCC.Wizards.CloneDevice.Model;
using VisuNetCC.Wizards.Credential.Models;
using VisuNetCC.Wizards.Download.Models;
using VisuNetCC.Wizards.FirmwareUpdate.Models;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.Restart.Models;
using VisuNetCC.Wizards.Shutdown.Models;
using VisuNetCC.Wizards.Upload.Models;
using DevExpress.Mvvm;

namespace VisuNetCC.Wizards.General.Pages
{
    public class SummaryPageViewModel : PageViewModelBase, ISupportWizardNextCommand
    {
        #region Fields
        /// <summary>
        /// Copied from the parent in OnLoaded. While it is null, Description returns an empty
        /// string.
        /// </summary>
        private ActionModelBase actionModel;

        private IDbProvider dbProvider;

        private IDeviceItemFactory deviceItemFactory;
        private LicenseChecker licenseChecker;
        #endregion

        #region Properties

        [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global", Justification = "Reviewed.")]
        public ObservableCollection<SummaryDeviceItem> TargetDevices { get; set; } = new ObservableCollection<SummaryDeviceItem>();

        #endregion

        #region Construct
        public SummaryPageViewModel()
        {
            this.ShowBackButton = true;
            this.ShowExecuteButton = true;
            this.ShowCancelButton = true;
        }
        #endregion

        #region Overrides
        public string Description
        {
            get
            {
                if (this.actionModel == null)
                {
                    return "";
                }

                // Types are compared exactly, so a subclass of one of these models falls through
                // to the generic text at the end.
                if (actionModel.GetType() == typeof(ActionRestartModel))
                {
                    return "Following devices will be restarted:";
                }

                if (actionModel.GetType() == typeof(ActionShutdownModel))
                {
                    return "Following devices will be shutdown:";
                }

                if (actionModel.GetType() == typeof(ActionFirmwareUpdateModel))
                {
                    return "A firmware update will be performed on following devices:";
                }

                if (actionModel.GetType() == typeof(ActionUploadModel))
                {
                    return "Following devices get the new configuration:";
                }

                if (actionModel.GetType() == typeof(ActionDownloadModel))
                {
                    return "The configuration of the following devices will be downloaded:";
                }

                return "The action will be executed on the following devices:";
            }
        }

        public override void OnLoaded()
        {
            this.dbProvider = IoC.Instance.Get<IDbProvider>();

            this.deviceItemFactory = IoC.Instance.Get<IDeviceItemFactory>();
            this.licenseChecker = IoC.Instance.Get<LicenseChecker>();

            // Must be set before the items are built, because CheckIfDeviceHasError chooses its
            // checks from this model.
            this.actionModel = this.Parent.ActionModel;

            this.TargetDevices.Clear();

            foreach (var deviceId in this.Parent.SelectedDeviceIds)
            {
                var deviceItem = this.CreateSummaryDeviceItem(deviceId);
                this.TargetDevices.Add(deviceItem);
            }

            // Description is computed from actionModel, so the view is told to reread it now that
            // the model is set.
            this.RaisePropertiesChanged("Description");
        }

        public SummaryDeviceItem CreateSummaryDeviceItem(int deviceId)
        {
            DeviceModel model;

            string errorMessage;

            using (var db = this.dbProvider.GetDb())
            {
                // First throws if the id no longer exists in the database. OfflineData is included
                // because the upload check reads it.
                model = db.Devices
                    .Include(x => x.OfflineData)
                    .Include(x => x.OnlineData)
                    .First(x => x.Id == deviceId);
            }

            errorMessage = this.CheckIfDeviceHasError(model);

            var deviceItem = this.deviceItemFactory.CreateItem<SummaryDeviceItem>(deviceId);

            // For example, the message "Device is not online." gives HasError true, while the
            // empty string of a passing device gives false.
            deviceItem.HasError = !string.IsNullOrEmpty(errorMessage);
            deviceItem.ErrorMessage = errorMessage;

            return deviceItem;
        }

        /// <summary>
        /// Runs the checks in order and returns the first message that applies, or an empty string.
        /// The credential update model skips the online check. The configuration check applies only
        /// to upload. Convert, clone, download and credential update skip both license checks. With
        /// a null action model, ?. yields null, so every != comparison is true and the license
        /// checks run. For example, an offline device in a restart summary reports "Device is not
        /// online." even if it also lacks a license.
        /// </summary>
        private string CheckIfDeviceHasError(DeviceModel deviceModel)
        {
            if (deviceModel.Status != ConnectionStatus.Online)
            {
                if (this.actionModel?.GetType() != typeof(ActionUpdateCommunicationCredentialModel))
                {
                    return "Device is not online.";
                }
            }

            if (this.actionModel?.GetType() == typeof(ActionUploadModel))
            {
                if (deviceModel.OfflineData.LastSynchronizationTime == null)
                {
                    return "Device has no downloaded configuration.";
                }
            }

            if (this.actionModel?.GetType() != typeof(ActionConvertModel) &&
                this.actionModel?.GetType() != typeof(ActionCloneModel) &&
                this.actionModel?.GetType() != typeof(ActionDownloadModel) &&
                this.actionModel?.GetType() != typeof(ActionUpdateCommunicationCredentialModel))
            {
                if (!licenseChecker.RmHasCCLicense(deviceModel.Id))
                {
                    return Strings.NoCCLicenseMessage;
                }
            }

            if (this.actionModel?.GetType() != typeof(ActionConvertModel) &&
                this.actionModel?.GetType() != typeof(ActionCloneModel) &&
                this.actionModel?.GetType() != typeof(ActionDownloadModel) &&
                this.actionModel?.GetType() != typeof(ActionUpdateCommunicationCredentialModel))
            {
                // Reached only when the device has a license, so a missing license always takes
                // precedence over a duplicated one.
                if (licenseChecker.RMHasDuplicatedLicense(deviceModel.Id))
                {
                    return Strings.DuplicatedLicenseMessage;
                }
            }

            return string.Empty;
        }

        #endregion

        #region DevExpress Implementations

        public bool CanGoForward
        {
            // The summary never blocks going forward; devices with errors are only marked.
            get { return true; }
        }

        public void OnGoForward(CancelEventArgs e)
        {
        }
        #endregion
    }
}
