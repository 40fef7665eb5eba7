/*
 * Defines the restart wizard: four category titles and four pages, each page pointing at its
 * category by index. The pages run from target selection through restart option choice and summary
 * to the task runner. The action model is a fresh ActionRestartModel built from the selected
 * device ids.
 */
namespace VisuNetCC.Wizards.Restart
{
    using VisuNetCC.Wizards.General.Models;
    using VisuNetCC.Wizards.General.Pages;
    using VisuNetCC.Wizards.Restart.Models;
    using VisuNetCC.Wizards.Restart.Pages;

    public class RestartWizardViewModel : WizardViewModel
    {
        public RestartWizardViewModel(System.Collections.Generic.List<int> selectedDeviceIds)
            : base(selectedDeviceIds)
        {
            // Categories are loaded first because each page's PageCategory is an index into this
            // list.
            this.LoadWizardCategorySteps();
            this.LoadWizardPageList();
        }

        private void LoadWizardCategorySteps()
        {
            // Indexes 0 to 3 here must stay in the same order as the PageCategory values below;
            // reordering one list without the other pairs pages with the wrong titles.
            this.WizardCategorySteps.Add("Target Devices");
            this.WizardCategorySteps.Add("Select Restart Option");
            this.WizardCategorySteps.Add("Summary");
            this.WizardCategorySteps.Add("Restart Devices");
        }

        private void LoadWizardPageList()
        {
            this.WizardPageList.Add(new WizardPageItem { PageType = typeof(SelectTargetDevicePageView), PageCategory = 0 });
            this.WizardPageList.Add(new WizardPageItem { PageType = typeof(SelectRestartPageView), PageCategory = 1 });
            this.WizardPageList.Add(new WizardPageItem { PageType = typeof(SummaryPageView), PageCategory = 2 });
            this.WizardPageList.Add(new WizardPageItem { PageType = typeof(TaskRunnerPageView), PageCategory = 3 });
        }

        public override void RefreshActionModel()
        {
            // Each refresh creates a new model, so any RestartOption set on the previous model is
            // not carried over and starts at the enum's default.
            this.ActionModel = new ActionRestartModel(this.SelectedDeviceIds, "Restart");
        }
    }
}
