/*
 * Sets up the download wizard for a given list of device ids. It has three step captions, for
 * target devices, summary and download, each with one fixed page whose PageCategory follows the
 * caption order. RefreshActionModel builds a fresh ActionDownloadModel from SelectedDeviceIds as
 * they stand when it is called.
 */
using System.Collections.Generic;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Pages;
using VisuNetCC.Wizards.Download.Models;

namespace VisuNetCC.Wizards.Download
{
    public class DownloadWizardViewModel : WizardViewModel
    {
        public DownloadWizardViewModel(List<int> selectedDeviceIds) : base(selectedDeviceIds)
        {
            LoadWizardCategorySteps();
            LoadWizardPageList();
        }

        public override void RefreshActionModel()
        {
            // The caption here is a fixed English string, not one of the localized Strings
            // resources.
            ActionModel = new ActionDownloadModel(SelectedDeviceIds, "Download Settings");
        }

        private void LoadWizardCategorySteps()
        {
            WizardCategorySteps.Add("Target Devices");
            WizardCategorySteps.Add("Summary");
            WizardCategorySteps.Add("Download Settings");
        }

        private void LoadWizardPageList()
        {
            WizardPageList.Add(new WizardPageItem { PageType = typeof(SelectTargetDevicePageView), PageCategory = 0 });
            WizardPageList.Add(new WizardPageItem { PageType = typeof(SummaryPageView), PageCategory = 1 });
            WizardPageList.Add(new WizardPageItem { PageType = typeof(TaskRunnerPageView), PageCategory = 2 });
        }
    }
}
