/*
 * Sets up the image-capture wizard. The constructor fills the base wizard's category names and
 * page list and fixes the window size. AutoRunScripts and AutoRunType are public state that pages
 * can fill in. RefreshActionModel turns the collected AutoRunScripts into the action model the
 * wizard runs.
 */
using DevExpress.Mvvm;
using System.Collections.Generic;
using RMShell.FactoryReset.Shared.Models.AutoRunScript;
using RMShell.FactoryReset.Shared.Models.AutoRunScriptV2;

namespace VisuNetCC.Wizards.CaptureImage
{
    public class CaptureImageWizardViewModel : WizardViewModel, IAutoRunScriptWizardViewModel
    {
        /// <summary>
        /// The property is get-only, so pages add scripts to this one list rather than replacing
        /// it, and RefreshActionModel hands this same list to the action model.
        /// </summary>
        public List<General.Models.FactoryReset.AutoRunScriptWrapper> AutoRunScripts { get; } = new List<General.Models.FactoryReset.AutoRunScriptWrapper>();
        public AutoRunTypeV2 AutoRunType { get; set; } = AutoRunTypeV2.Unknown;
        public General.Models.FactoryReset.FactoryRestActionModelBase ActionModel { get; set; }

        public CaptureImageWizardViewModel(List<int> selectedDeviceIds) : base(selectedDeviceIds)
        {
            LoadWizardCategorySteps();
            LoadWizardPageList();

            WizardWidth = 1000;
            WizardHeight = 600;
        }

        private void LoadWizardCategorySteps()
        {
            WizardCategorySteps.Add("Welcome");
            WizardCategorySteps.Add("Source Devices");
            WizardCategorySteps.Add("Capture Options");
            WizardCategorySteps.Add("Network Share");
            WizardCategorySteps.Add("Summary");
            WizardCategorySteps.Add("Capture Images");
        }

        /// <summary>
        /// Seven pages are added in display order. Their PageCategory values 0 to 5 line up with
        /// the six names added in LoadWizardCategorySteps. Category 3, "Network Share", holds two
        /// pages: the share choice and the image name page.
        /// </summary>
        private void LoadWizardPageList()
        {
            WizardPageList.Add(new General.Models.WizardPageItem()
            {
                PageType = typeof(ApplyImage.Pages.StartCaptureImagePageView),
                PageCategory = 0
            });
            WizardPageList.Add(new General.Models.WizardPageItem()
            {
                PageType = typeof(General.Pages.FactoryReset.FactoryResetSelectTargetDevicePageView),
                PageCategory = 1
            });
            WizardPageList.Add(new General.Models.WizardPageItem()
            {
                PageType = typeof(Pages.SelectImageTypePageView),
                PageCategory = 2
            });
            WizardPageList.Add(new General.Models.WizardPageItem()
            {
                PageType = typeof(General.Pages.FactoryReset.FactoryResetSelectNetworkSharePageView),
                PageCategory = 3
            });
            WizardPageList.Add(new General.Models.WizardPageItem()
            {
                PageType = typeof(Pages.ImageNamePageView),
                PageCategory = 3
            });
            WizardPageList.Add(new General.Models.WizardPageItem()
            {
                PageType = typeof(General.Pages.FactoryReset.FactoryResetSummaryPageView),
                PageCategory = 4
            });
            WizardPageList.Add(new General.Models.WizardPageItem()
            {
                PageType = typeof(General.Pages.FactoryReset.FactoryResetTaskRunnerPageView),
                PageCategory = 5
            });
        }

        /// <summary>
        /// A new action model is built on each call, so it reflects whatever scripts are in
        /// AutoRunScripts at the moment of the call.
        /// </summary>
        public override void RefreshActionModel()
        {
            ActionModel = new General.Models.FactoryReset.FactoryRestActionAutoRunScriptModel("Capture Image", AutoRunScripts);
        }
    }
}
