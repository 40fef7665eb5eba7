/*
 * Sets up a five-step wizard for applying images to the selected devices. The constructor
 * registers the step names and then the ordered page list, reusing factory-reset pages for device,
 * share, summary and task-runner steps, and sets the window size. RefreshActionModel wraps the
 * current AutoRunScripts list into an action model titled "Apply Image".
 */
using System.Collections.Generic;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Pages.FactoryReset;
using VisuNetCC.Wizards.ApplyImage.Pages;
using VisuNetCC.Wizards.General.Models.FactoryReset;
using RMShell.FactoryReset.Shared.Models.AutoRunScriptV2;

namespace VisuNetCC.Wizards.ApplyImage
{
    public class ApplyImageWizardViewModel : WizardViewModel, IAutoRunScriptWizardViewModel
    {
        /// <summary>
        /// The list instance never changes. Pages fill it, and RefreshActionModel passes it into
        /// the action model.
        /// </summary>
        public List<AutoRunScriptWrapper> AutoRunScripts { get; } = new List<AutoRunScriptWrapper>();

        public AutoRunTypeV2 AutoRunType { get; set; } = AutoRunTypeV2.ApplyImage;

        public ApplyImageWizardViewModel(List<int> selectedDeviceIds)
            : base(selectedDeviceIds)
        {
            LoadWizardCategorySteps();
            LoadWizardPageList();

            WizardWidth = 1000;
            WizardHeight = 600;
        }

        /// <summary>
        /// The position of each name here is the index that PageCategory refers to, from 0 for
        /// "Welcome" to 4 for "Apply Images".
        /// </summary>
        private void LoadWizardCategorySteps()
        {
            WizardCategorySteps.Add("Welcome");
            WizardCategorySteps.Add("Target Devices");
            WizardCategorySteps.Add("Network Share");
            WizardCategorySteps.Add("Summary");
            WizardCategorySteps.Add("Apply Images");
        }

        private void LoadWizardPageList()
        {
            WizardPageList.Add(new WizardPageItem
            {
                PageType = typeof(StartApplyImagePageView),
                PageCategory = 0
            });
            WizardPageList.Add(new WizardPageItem
            {
                PageType = typeof(FactoryResetSelectTargetDevicePageView),
                PageCategory = 1
            });
            WizardPageList.Add(new WizardPageItem
            {
                PageType = typeof(FactoryResetSelectNetworkSharePageView),
                PageCategory = 2
            });
            // Category 2 places image selection under the same "Network Share" step as the page
            // before it, so two pages share one step.
            WizardPageList.Add(new WizardPageItem
            {
                PageType = typeof(SelectImagePageView),
                PageCategory = 2
            });
            WizardPageList.Add(new WizardPageItem
            {
                PageType = typeof(FactoryResetSummaryPageView),
                PageCategory = 3
            });
            WizardPageList.Add(new WizardPageItem
            {
                PageType = typeof(FactoryResetTaskRunnerPageView),
                PageCategory = 4
            });
        }

        public override void RefreshActionModel()
        {
            // Rebuilt on each call from whatever AutoRunScripts holds at that moment.
            ActionModel = new FactoryRestActionAutoRunScriptModel("Apply Image", AutoRunScripts);
        }

        /// <summary>
        /// Stays null until RefreshActionModel has run at least once.
        /// </summary>
        public FactoryRestActionModelBase ActionModel { get; set; }
    }
}
