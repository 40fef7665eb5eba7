/*
 * Reads metadata for the chosen firmware update file and turns it into display strings for the
 * check page. OnLoaded resolves the info service, takes the wizard's ActionFirmwareUpdateModel,
 * blanks the four text properties, then starts CheckFirmwareUpdate without waiting for it. That
 * task stores the fetched info on the shared model, where later pages can read it. FillTable then
 * maps each field to its text or to the localized no-data string. While the check runs,
 * FirmwareCheckIsDone is false, which keeps both Next and Back disabled.
 */
using DevExpress.Mvvm;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Extensions;
using VisuNetCC.Properties;
using VisuNetCC.Services;
using VisuNetCC.Wizards.FirmwareUpdate.Models;
using VisuNetCC4.Shared.Models;

namespace VisuNetCC.Wizards.FirmwareUpdate.Pages
{
    public class CheckFirmwareFilePageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand
    {
        private ActionFirmwareUpdateModel model;
        private FirmwareUpdateInfoServiceCC firmwareUpdateInfoServiceCC;
        private bool firmwareCheckIsDone;
        /// <summary>
        /// Guards against starting a second check while one is still awaiting the service.
        /// </summary>
        private bool firmwareCheckIsRunning;
        private bool isFirmwareUpdateEmpty;

        private string firmwareUpdateName = string.Empty;
        private string firmwareUpdateDescription = string.Empty;
        private string firmwareUpdateNeededDiskSpace = string.Empty;
        private string firmwareUpdateReadMeContent = string.Empty;

        public CheckFirmwareFilePageViewModel()
        {
            ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        public bool FirmwareCheckIsDone
        {
            get => firmwareCheckIsDone;
            set
            {
                SetProperty(ref firmwareCheckIsDone, value, nameof(FirmwareCheckIsDone));
                
                // CanGoForward and CanGoBack are computed from this flag and have no setters of
                // their own. They must be announced here, or the wizard buttons would keep their
                // old enabled state.
                RaisePropertiesChanged(nameof(CanGoForward), nameof(CanGoBack));
            }
        }

        /// <summary>
        /// True only when info was returned but neither the firmware info file nor the readme
        /// exists. When the service returns null, the value from before is kept.
        /// </summary>
        public bool IsFirmwareUpdateEmpty { get => isFirmwareUpdateEmpty; set => SetProperty(ref isFirmwareUpdateEmpty, value, nameof(IsFirmwareUpdateEmpty)); }

        
        
        public string FirmwareUpdateName
        {
            get => firmwareUpdateName;
            set => SetProperty(ref firmwareUpdateName, value, nameof(FirmwareUpdateName));
        }

        public string FirmwareUpdateDescription
        {
            get => firmwareUpdateDescription;
            set => SetProperty(ref firmwareUpdateDescription, value, nameof(FirmwareUpdateDescription));
        }

        public string FirmwareUpdateNeededDiskSpace
        {
            get => firmwareUpdateNeededDiskSpace;
            set => SetProperty(ref firmwareUpdateNeededDiskSpace, value, nameof(FirmwareUpdateNeededDiskSpace));
        }

        public string FirmwareUpdateReadMeContent
        {
            get => firmwareUpdateReadMeContent;
            set => SetProperty(ref firmwareUpdateReadMeContent, value, nameof(FirmwareUpdateReadMeContent));
        }

        public override void OnLoaded()
        {
            // Resolved before the design-mode exit. If it comes back null, CheckFirmwareUpdate
            // marks the check done without fetching anything.
            firmwareUpdateInfoServiceCC =  IoC.Instance.Get<FirmwareUpdateInfoServiceCC>();

            if (ViewModelBase.IsInDesignMode)
                return;

            // The cast assumes the parent's ActionModel is an ActionFirmwareUpdateModel, as the
            // firmware update wizard creates. Any other type throws InvalidCastException.
            model = (ActionFirmwareUpdateModel)Parent.ActionModel;
            // Clearing first means a revisit does not show the previous file's values while the
            // new check is pending.
            ClearFirmwareUpdateInfos();

            // OnLoaded returns at once; navigation stays blocked through FirmwareCheckIsDone until
            // the task sets it back to true.
            CheckFirmwareUpdate().FireAndForget();
        }

        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
        }

        void ClearFirmwareUpdateInfos()
        {
            FirmwareUpdateName = string.Empty;
            FirmwareUpdateDescription = string.Empty;
            FirmwareUpdateNeededDiskSpace = string.Empty;
            FirmwareUpdateReadMeContent = string.Empty;
        }



        private async Task CheckFirmwareUpdate()
        {
            // If a check is already in flight, this call returns immediately and does not refresh
            // anything.
            if (firmwareCheckIsRunning)
                return;

            firmwareCheckIsRunning = true;
            FirmwareCheckIsDone = false;

            // Without a service, navigation is released with the fields left empty and
            // model.FirmwareUpdateInfo untouched.
            if (firmwareUpdateInfoServiceCC == null)
            {
                FirmwareCheckIsDone = true;
                return;
            }

            try
            {
                // The result may be null. It is stored on the shared model before display, so
                // later pages see the same info the user saw here.
                var firmwareUpdateInfo = await firmwareUpdateInfoServiceCC.GetFirmwareUpdateInfo(model.FirmwareUpdateFilePath.GetFullName());
                model.FirmwareUpdateInfo = firmwareUpdateInfo;

                FillTable(firmwareUpdateInfo);
                if (firmwareUpdateInfo != null)
                    IsFirmwareUpdateEmpty = !firmwareUpdateInfo.FirmwareInfoFileExists && !firmwareUpdateInfo.ReadMeFileExists;
            }
            finally
            {
                // Runs even when the fetch throws, so navigation and the running guard are always
                // released; the exception still ends the task.
                FirmwareCheckIsDone = true;
                firmwareCheckIsRunning = false;
            }
        }




        /// <summary>
        /// Fills each field independently. For example, with the info file present, Name "A", an
        /// empty Description, NeededDiskSpace 0 and no readme, the page shows "A" and the no-data
        /// string for the other three.
        /// </summary>
        private void FillTable(FirmwareUpdateInfo? firmwareUpdateInfo)
        {
            string noDataAvailable = Strings.Wizard_CheckFirmwareFilePageView_NoDataAvailable;

            if (firmwareUpdateInfo == null)
            {
                FirmwareUpdateName = noDataAvailable;
                FirmwareUpdateDescription = noDataAvailable;
                FirmwareUpdateNeededDiskSpace = noDataAvailable;
                FirmwareUpdateReadMeContent = noDataAvailable;
                return;
            }


            if (firmwareUpdateInfo.FirmwareInfoFileExists)
            {   
                FirmwareUpdateName = !string.IsNullOrEmpty(firmwareUpdateInfo.Name) ? firmwareUpdateInfo.Name : noDataAvailable;
                FirmwareUpdateDescription = !string.IsNullOrEmpty(firmwareUpdateInfo.Description) ? firmwareUpdateInfo.Description : noDataAvailable;
                if (firmwareUpdateInfo.NeededDiskSpace > 0)
                {
                    // Only positive sizes are shown. A conversion result of 1.5 displays as "1.50
                    // GB", using two decimals and the current culture's separators.
                    FirmwareUpdateNeededDiskSpace = HelperFunctions.ConvertBytesToGB(firmwareUpdateInfo.NeededDiskSpace).ToString("N2") + " GB";
                }
                else
                {
                    FirmwareUpdateNeededDiskSpace = noDataAvailable;
                }

            }
            else
            {
                FirmwareUpdateName = noDataAvailable;
                FirmwareUpdateDescription = noDataAvailable;
                FirmwareUpdateNeededDiskSpace=noDataAvailable;
            }

            // The readme is checked separately from the info file, so either can show while the
            // other reports no data.
            if (firmwareUpdateInfo.ReadMeFileExists)
            {
                FirmwareUpdateReadMeContent = !string.IsNullOrEmpty(firmwareUpdateInfo.ReadMeContent) ? firmwareUpdateInfo.ReadMeContent : noDataAvailable;
            }
            else
            {
                FirmwareUpdateReadMeContent = noDataAvailable;
            }



        }

        #region ISupportWizardWizardNextCommand
        /// <summary>
        /// Forward and back share one condition: both wait for the check to finish, whether it
        /// succeeded or failed.
        /// </summary>
        public bool CanGoForward => FirmwareCheckIsDone;

        public void OnGoForward(CancelEventArgs e)
        {
        }
        #endregion ISupportWizardWizardNextCommand


        #region ISupportWizardWizardBackCommand
        public void OnGoBack(CancelEventArgs e)
        {
        }

        public bool CanGoBack => FirmwareCheckIsDone;
        #endregion ISupportWizardWizardBackCommand

    }
}
