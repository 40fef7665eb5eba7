/*
 * Upload wizard with three steps: choose target devices, review a summary, then run the upload
 * task. Its constructor fills the inherited step captions and page list.
 */
using System.Collections.Generic;
using VisuNetCC.Wizards.Convert;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Pages;
using VisuNetCC.Wizards.Upload.Models;

namespace VisuNetCC.Wizards.Upload
{
    public class UploadWizardViewModel : ConvertWizardViewModelBase
    {
        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="selectedDeviceIds">ids of the selected devices</param>
        public UploadWizardViewModel(List<int> selectedDeviceIds) : base(selectedDeviceIds)
        {
            // Captions are filled before pages. Each page's PageCategory is an index into these
            // captions.
            LoadWizardCategorySteps();
            LoadWizardPageList();
        }

        #endregion

        public override void RefreshActionModel()
        {
            // Builds a fresh upload action from the selected device ids, with "Upload Settings" as
            // its label.
            ActionModel = new ActionUploadModel(SelectedDeviceIds, "Upload Settings");
        }

        #region privates

        private void LoadWizardCategorySteps()
        {
            WizardCategorySteps.Add("Target Devices");
            WizardCategorySteps.Add("Summary");
            WizardCategorySteps.Add("Upload Settings");
        }

        private void LoadWizardPageList()
        {
            // Categories 0, 1 and 2 match the captions "Target Devices", "Summary" and "Upload
            // Settings". Navigating to a page sets CurrentWizardStep to its category.
            WizardPageList.Add(new WizardPageItem() { PageType = typeof(SelectTargetDevicePageView), PageCategory = 0 });
            WizardPageList.Add(new WizardPageItem() { PageType = typeof(SummaryPageView), PageCategory = 1 });
            WizardPageList.Add(new WizardPageItem() { PageType = typeof(TaskRunnerPageView), PageCategory = 2 });
        }

        #endregion
    }
}
