/*
 * Sets up a wizard that applies images to the selected devices. The constructor passes the device
 * ids to the base wizard, fills the category step labels and the page list, and sets the window
 * size. Most pages are shared factory-reset pages, with a start page and an image selection page
 * for this wizard. RefreshActionModel later wraps the AutoRunScripts list in an action model
 * labelled "Apply Image".
 */
using RMShell.FactoryReset.Shared.Models.AutoRunScriptV2;
using System.Collections.Generic;
using VisuNetCC.Wizards.ApplyImage.Pages;
using VisuNetCC.Wizards.General;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Models.FactoryReset;
using VisuNetCC.Wizards.General.Pages.FactoryReset;

namespace VisuNetCC.Wizards.ApplyImage
{
    public class ApplyImageWizardViewModel : WizardViewModel, IAutoRunScriptWizardViewModel
    {
        /// <summary>
        /// Getter-only and created once, so every call to RefreshActionModel hands the same list
        /// instance to the new action model.
        /// </summary>
        public List<AutoRunScriptWrapper> AutoRunScripts { get; } = new List<AutoRunScriptWrapper>();
        public AutoRunTypeV2 AutoRunType { get; set; } = AutoRunTypeV2.FactoryReset;

        public ApplyImageWizardViewModel(List<int> selectedDeviceIds) : base(selectedDeviceIds)
        {
            LoadWizardCategorySteps();
            LoadWizardPageList();

            WizardWidth = 1000;
            WizardHeight = 600;
        }

        /// <summary>
        /// Adds five labels, while LoadWizardPageList adds six pages.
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
            WizardPageList.Add(new WizardPageItem()
            {
                PageType = typeof(StartApplyImagePageView),
                PageCategory = (int)FactoryResetWizardPageEnum.WizardStart
            });

            WizardPageList.Add(new WizardPageItem()
            {
                PageType = typeof(FactoryResetSelectTargetDevicePageView),
                PageCategory = (int)FactoryResetWizardPageEnum.SelectTargetDevice
            });

            WizardPageList.Add(new WizardPageItem()
            {
                PageType = typeof(FactoryResetSelectNetworkSharePageView),
                PageCategory = (int)FactoryResetWizardPageEnum.NetworkShare
            });
            
            // The image selection page uses the NetworkShare category, so it falls under the same
            // category value as the network share page before it.
            WizardPageList.Add(new WizardPageItem()
            {
                PageType = typeof(SelectImagePageView),
                PageCategory = (int)FactoryResetWizardPageEnum.NetworkShare
            });

            WizardPageList.Add(new WizardPageItem()
            {
                PageType = typeof(FactoryResetSummaryPageView),
                PageCategory = (int)FactoryResetWizardPageEnum.Summary
            });

            WizardPageList.Add(new WizardPageItem()
            {
                PageType = typeof(FactoryResetTaskRunnerPageView),
                PageCategory = (int)FactoryResetWizardPageEnum.TaskRunner
            });
        }

        /// <summary>
        /// Replaces ActionModel with a new object on each call instead of changing the existing
        /// one.
        /// </summary>
        public override void RefreshActionModel()
        {
            ActionModel = new FactoryRestActionAutoRunScriptModel("Apply Image", AutoRunScripts);
        }

        public FactoryRestActionModelBase ActionModel { get; set; }
    }
}
