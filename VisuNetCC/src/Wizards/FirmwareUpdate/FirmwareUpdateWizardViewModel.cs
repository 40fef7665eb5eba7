/*
 * Sets up the firmware update wizard. The constructor fixes a 1000 by 600 size, registers four
 * category step labels, then five page entries, and finally builds the action model from the
 * selected device ids. The page categories 0 to 3 line up with the four labels in the order they
 * are added. Both file pages share category 0, while the target device, summary and upload pages
 * each have their own.
 */
using System.Collections.Generic;
using VisuNetCC.Wizards.FirmwareUpdate.Models;
using VisuNetCC.Wizards.FirmwareUpdate.Pages;
using VisuNetCC.Wizards.General;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Pages;

namespace VisuNetCC.Wizards.FirmwareUpdate
{
   
    public class FirmwareUpdateWizardViewModel : WizardViewModel
    {
        public FirmwareUpdateWizardViewModel(List<int> selectedDeviceIds) : base(selectedDeviceIds)
        {
            WizardWidth = 1000;
            WizardHeight = 600;
            LoadWizardCategorySteps();
            LoadWizardPageList();
            RefreshActionModel();
        }

       

        private void LoadWizardCategorySteps()
        {
            WizardCategorySteps.Add("Select Update");
            WizardCategorySteps.Add("Target Devices");
            WizardCategorySteps.Add("Summary");
            WizardCategorySteps.Add("Upload Firmware");
        }

        /// <summary>
        /// The file selection page comes before the check page, and both sit under "Select Update".
        /// The check page reads the file path from the shared action model, so it depends on being
        /// reached after a file has been chosen.
        /// </summary>
        private void LoadWizardPageList()
        {
            WizardPageList.Add(new WizardPageItem { PageType = typeof(SelectFirmwareFilePageView), PageCategory = 0 });
            WizardPageList.Add(new WizardPageItem { PageType = typeof(CheckFirmwareFilePageView), PageCategory = 0 });
            WizardPageList.Add(new WizardPageItem { PageType = typeof(FirmwareUpdateSelectTargetDevicePageView), PageCategory = 1 });
            WizardPageList.Add(new WizardPageItem { PageType = typeof(SummaryPageView), PageCategory = 2 });
            WizardPageList.Add(new WizardPageItem { PageType = typeof(TaskRunnerPageView), PageCategory = 3 });
        }

        

        public override void RefreshActionModel()
        {
            // Each call builds a new model. Values held on the previous instance, such as
            // FirmwareUpdateFilePath and FirmwareUpdateInfo, are not carried over.
            ActionModel = new ActionFirmwareUpdateModel(SelectedDeviceIds, "Firmware Update");

        }
    }
   
}
