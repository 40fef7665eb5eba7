/*
 * Sets up a three-step shutdown wizard over the given device ids. It lists target devices, a
 * summary and a task runner page. RefreshActionModel replaces the action model with a new
 * ActionShutdownModel built from the current ids.
 */
using System.Collections.Generic;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Pages;
using VisuNetCC.Wizards.Shutdown.Models;

namespace VisuNetCC.Wizards.Shutdown
{
    public class ShutdownWizardViewModel : WizardViewModel
    {
        public ShutdownWizardViewModel(List<int> selectedDeviceIds) : base(selectedDeviceIds)
        {
            LoadWizardCategorySteps();
            LoadWizardPageList();
        }

        private void LoadWizardCategorySteps()
        {
            WizardCategorySteps.Add("Target Devices");
            WizardCategorySteps.Add("Summary");
            WizardCategorySteps.Add("Shutdown Devices");
        }

        private void LoadWizardPageList()
        {
            // PageCategory 0 to 2 indexes the step names above, in the order they were added:
            // "Target Devices", "Summary", then "Shutdown Devices".
            WizardPageList.Add(new WizardPageItem() { PageType = typeof(SelectTargetDevicePageView), PageCategory = 0 });
            WizardPageList.Add(new WizardPageItem() { PageType = typeof(SummaryPageView), PageCategory = 1 });
            WizardPageList.Add(new WizardPageItem() { PageType = typeof(TaskRunnerPageView), PageCategory = 2 });
        }

        public override void RefreshActionModel()
        {
            // A new model is created on every call, so the device ids are read fresh each time.
            ActionModel = new ActionShutdownModel(SelectedDeviceIds, "Shutdown");
        }
    }
}
