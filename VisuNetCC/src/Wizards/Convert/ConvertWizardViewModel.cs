/*
 * Sets up the convert wizard: the constructor fills the category captions and the initial page
 * list, and RefreshActionModel builds the action that later runs against the selected devices. The
 * page list starts with only the target-device, summary and task-runner pages; the base class
 * inserts the convert summary and add-license pages at runtime, depending on what the chosen
 * devices need.
 */
namespace VisuNetCC.Wizards.Convert
{
    using VisuNetCC.Wizards.Convert.Models;

    /// <inheritdoc />
    /// <summary>Wizard that converts selected devices to the "right" application/operating-system version.</summary>
    public class ConvertWizardViewModel : ConvertWizardViewModelBase
    {
        /// <inheritdoc />
        public ConvertWizardViewModel(System.Collections.Generic.List<int> selectedDeviceIds)
            : base(selectedDeviceIds)
        {
            this.LoadWizardCategorySteps();
            this.LoadWizardPageList();
        }

        /// <summary>
        /// The action receives WorkingCopyDevices itself, so its steps act on the same device
        /// models that the wizard pages edited, including license keys written by the add-license
        /// page.
        /// </summary>
        public override void RefreshActionModel() =>
            this.ActionModel = new ActionConvertModel(this.SelectedDeviceIds, "Convert Settings", this.WorkingCopyDevices);

        private void LoadWizardCategorySteps()
        {
            // The order of these captions matters because pages refer to a caption by its position
            // in this list.
            this.WizardCategorySteps.Add("Target Devices");
            this.WizardCategorySteps.Add("Check Settings");
            this.WizardCategorySteps.Add("Summary");
            this.WizardCategorySteps.Add("Apply Changes");
        }

        private void LoadWizardPageList()
        {
            // PageCategory 0, 2 and 3 line up with "Target Devices", "Summary" and "Apply Changes"
            // above; no page in this initial list uses position 1, "Check Settings".
            this.WizardPageList.Add(new() { PageType = typeof(VisuNetCC.Wizards.General.Pages.SelectTargetDevicePageView), PageCategory = 0 });
            this.WizardPageList.Add(new() { PageType = typeof(VisuNetCC.Wizards.General.Pages.SummaryPageView), PageCategory = 2 });
            this.WizardPageList.Add(new() { PageType = typeof(VisuNetCC.Wizards.General.Pages.TaskRunnerPageView), PageCategory = 3 });
        }
    }
}
