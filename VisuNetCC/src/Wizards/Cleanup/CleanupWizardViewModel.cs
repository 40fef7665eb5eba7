/*
 * Sets up a three-step disk cleanup wizard for the given devices: pick targets, review a summary,
 * then run the cleanup task, in a 1000 by 600 window.
 */
using System.Collections.Generic;

using VisuNetCC.Wizards.Cleanup.Models;
using VisuNetCC.Wizards.Cleanup.Pages;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Pages;

namespace VisuNetCC.Wizards.Cleanup
{
    class CleanupWizardViewModel : WizardViewModel
    {
        public CleanupWizardViewModel(List<int> selectedDeviceIds) : base(selectedDeviceIds)
        {
            LoadWizardCategorySteps();

            LoadWizardPageList();

            WizardWidth = 1000;
            WizardHeight = 600;
        }

        /// <summary>
        /// Builds a new cleanup action from SelectedDeviceIds as they are when this is called, so
        /// it picks up the current target selection.
        /// </summary>
        public override void RefreshActionModel()
        {
            ActionModel = new ActionCleanupModel(SelectedDeviceIds, "Cleanup Disk");
        }

        private void LoadWizardCategorySteps()
        {
            WizardCategorySteps.Add("Target Devices");
            WizardCategorySteps.Add("Summary");
            WizardCategorySteps.Add("Cleanup Devices");
        }

        /// <summary>
        /// Each PageCategory is an index into WizardCategorySteps, so the two lists must stay
        /// aligned: 0 is Target Devices, 1 Summary, 2 Cleanup Devices.
        /// </summary>
        private void LoadWizardPageList()
        {
            WizardPageList.Add(new WizardPageItem { PageType = typeof(CleanupSelectTargetDevicePageView), PageCategory = 0 });
            WizardPageList.Add(new WizardPageItem { PageType = typeof(SummaryPageView), PageCategory = 1 });
            WizardPageList.Add(new WizardPageItem { PageType = typeof(TaskRunnerPageView), PageCategory = 2 });
        }
    }
}
