/*
 * Backs the summary page shown before a wizard action runs. On load it reads the parent's action
 * model and rebuilds TargetDevices from the parent's selected device ids. Each item is marked with
 * an error message when its device fails a check that depends on the action type: being offline,
 * having no downloaded configuration, or a license problem. Description chooses its sentence from
 * the exact action model type, so its change notification is raised once the model has been read.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;
using VisuNetCC.Properties;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Wizards.CloneDevice.Model;
using VisuNetCC.Wizards.Convert.Models;
using VisuNetCC.Wizards.Credential.Models;
using VisuNetCC.Wizards.Download.Models;
using VisuNetCC.Wizards.FirmwareUpdate.Models;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.Restart.Models;
using VisuNetCC.Wizards.Shutdown.Models;
using VisuNetCC.Wizards.Upload.Models;

namespace VisuNetCC.Wizards.General.Pages
{
    public class SummaryPageViewModel : PageViewModelBase, ISupportWizardNextCommand
    {
        public ObservableCollection<SummaryDeviceItem> TargetDevices { get; set; } = new ObservableCollection<SummaryDeviceItem>();
        /// <summary>
        /// Captured in OnLoaded; Description and CheckIfDeviceHasError compare its exact runtime
        /// type, so a subclass of a listed model falls through to the default cases.
        /// </summary>
        private ActionModelBase actionModel;
        private IDbProvider dbProvider;

        private IDeviceItemFactory deviceItemFactory;
        private LicenseChecker licenseChecker;


        public SummaryPageViewModel()
        {
            ShowBackButton = true;
            ShowExecuteButton = true;
            ShowCancelButton = true;
        }


        public string Description
        {
            get
            {
                // Returns an empty string until OnLoaded has read the action model.
                if (actionModel == null) { return ""; }

                if (actionModel.GetType() == typeof(ActionRestartModel)) { return "Following devices will be restarted:"; }
                if (actionModel.GetType() == typeof(ActionShutdownModel)) { return "Following devices will be shutdown:"; }
                if (actionModel.GetType() == typeof(ActionFirmwareUpdateModel)) { return "A firmware update will be performed on following devices:"; }
                if (actionModel.GetType() == typeof(ActionUploadModel)) { return "Following devices get the new configuration:"; }
                if (actionModel.GetType() == typeof(ActionDownloadModel)) { return "The configuration of the following devices will be downloaded:"; }

                return "The action will be executed on the following devices:";
            }
        }


        public override void OnLoaded()
        {
            dbProvider = IoC.Instance.Get<IDbProvider>();
            deviceItemFactory = IoC.Instance.Get<IDeviceItemFactory>();
            licenseChecker = IoC.Instance.Get<LicenseChecker>();

            // DO NOT DELETE actionModel = Parent.ActionModel; LAZY INITIALIZE DOES NOT WORK!!!
            actionModel = Parent.ActionModel;

            // Cleared first so that loading the page again, for example after Back, does not
            // duplicate items.
            TargetDevices.Clear();

            // Items follow the order of the parent's SelectedDeviceIds, and each id costs one
            // database query in CreateSummaryDeviceItem.
            foreach (var id in Parent.SelectedDeviceIds)
            {
                TargetDevices.Add(CreateSummaryDeviceItem(id));
            }

            // Must be called, because ActionModel is created when SummaryPageView is loaded
            RaisePropertiesChanged(nameof(Description));
        }

        /// <summary>
        /// Loads the device row with its offline and online data, runs the action-specific checks,
        /// and then builds a separate display item through the factory. First throws
        /// InvalidOperationException if the id no longer exists. HasError is derived from the
        /// message, so any non-empty text marks the item as failed.
        /// </summary>
        public SummaryDeviceItem CreateSummaryDeviceItem(int deviceId)
        {
            DeviceModel deviceModel;

            using (var db = dbProvider.GetDb())
            {
                deviceModel = db.Devices.Include(x => x.OfflineData).Include(x => x.OnlineData).First(x => x.Id == deviceId);
            }

            var message = CheckIfDeviceHasError(deviceModel);

            var item = deviceItemFactory.CreateItem<SummaryDeviceItem>(deviceId);
            item.HasError = !string.IsNullOrEmpty(message);
            item.ErrorMessage = message;

            return item;
        }

        /// <summary>
        /// Checks run in order and the first failure supplies the message, so an offline device
        /// reports being offline even if it also lacks a license. For example, uploading to an
        /// online device whose LastSynchronizationTime is null returns the missing-configuration
        /// text. An empty string means every check passed.
        /// </summary>
        private string CheckIfDeviceHasError(DeviceModel deviceModel)
        {
            if (deviceModel.Status != ConnectionStatus.Online)
            {
                // Credential updates are exempt from the online check.
                if (actionModel?.GetType() != typeof(ActionUpdateCommunicationCredentialModel))
                {
                    return "Device is not online.";
                }
            }

            if (actionModel?.GetType() == typeof(ActionUploadModel))
            {
                if (deviceModel.OfflineData.LastSynchronizationTime == null)
                {
                    return "Device has no downloaded configuration.";
                }
            }

            // Convert, clone, download and credential-update actions skip both license checks.
            // Every other action type, and a null action model, requires the license; the license
            // checker is not consulted for the exempt actions.
            if (actionModel?.GetType() != typeof(ActionConvertModel) &&
                // CloneDevice.... open station need no license 
                actionModel?.GetType() != typeof(ActionCloneModel) &&
                actionModel?.GetType() != typeof(ActionDownloadModel) &&
                actionModel?.GetType() != typeof(ActionUpdateCommunicationCredentialModel) &&
                !licenseChecker.RmHasCCLicense(deviceModel.Id))
            {
                return Strings.NoCCLicenseMessage;
            }

            // Uses the same exemptions as the check above, and is reached only when the device has
            // a license; it then rejects a device whose license is duplicated.
            if (actionModel?.GetType() != typeof(ActionConvertModel) &&
                // CloneDevice.... open station need no license 
                actionModel?.GetType() != typeof(ActionCloneModel) &&
                actionModel?.GetType() != typeof(ActionDownloadModel) &&
                actionModel?.GetType() != typeof(ActionUpdateCommunicationCredentialModel) &&
                licenseChecker.RMHasDuplicatedLicense(deviceModel.Id))
            {
                return Strings.DuplicatedLicenseMessage;
            }

            return string.Empty;
        }


        /// <summary>
        /// Forward is always allowed, even when some target devices carry errors.
        /// </summary>
        public bool CanGoForward
        {
            get
            {
                return true;
            }
        }


        public void OnGoForward(CancelEventArgs e)
        {
        }

    }
}
