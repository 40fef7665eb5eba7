/*
 * Restart wizard made of four category titles and four pages. The pages are target devices,
 * restart option, summary and task runner. Each page's PageCategory is an index into the category
 * list, in the order the categories are added.
 */
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Pages;
using VisuNetCC.Wizards.Restart.Models;
using VisuNetCC.Wizards.Restart.Pages;
using System.Collections.Generic;

namespace VisuNetCC.Wizards.Restart
{
    public class RestartWizardViewModel : WizardViewModel
    {
        public RestartWizardViewModel(List<int> selectedDeviceIds) : base(selectedDeviceIds)
        {
            this.LoadWizardCategorySteps();
            this.LoadWizardPageList();
        }

        /// <summary>
        /// The order of these Add calls defines indices 0 to 3 that the page list below refers to.
        /// </summary>
        private void LoadWizardCategorySteps()
        {

            WizardCategorySteps.Add("Target Devices");

            WizardCategorySteps.Add("Select Restart Option");

            WizardCategorySteps.Add("Summary");

            WizardCategorySteps.Add("Restart Devices");

        }

        private void LoadWizardPageList()
        {

            WizardPageList.Add(new WizardPageItem { PageType = typeof(SelectTargetDevicePageView), PageCategory = 0 });

            WizardPageList.Add(new WizardPageItem { PageType = typeof(SelectRestartPageView), PageCategory = 1 });

            WizardPageList.Add(new WizardPageItem { PageType = typeof(SummaryPageView), PageCategory = 2 });

            WizardPageList.Add(new WizardPageItem { PageType = typeof(TaskRunnerPageView), PageCategory = 3 });

        }

        public override void RefreshActionModel()
        {
            // A new model is created each time, so RestartOption goes back to the enum's default
            // value until the option page writes it again.
            this.ActionModel = new ActionRestartModel(this.SelectedDeviceIds, "Restart");
        }
    }
}
