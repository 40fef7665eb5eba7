/*
 * Configures the theme wizard: a 1000 by 600 window, four category step labels and four pages,
 * where each page's PageCategory is the index of its step label, e.g. the image page has 1,
 * "Select Images". The constructor loads steps and pages, then RefreshActionModel creates an
 * ActionThemeModel for the selected device ids under the action type "Theme", which the pages
 * share.
 */
using VisuNetCC.Infrastructure.Services;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Pages;
using VisuNetCC.Wizards.General.Tasks;
using VisuNetCC.Wizards.Theme.Models;
using VisuNetCC.Wizards.Theme.Pages;
using System.Collections.Generic;

namespace VisuNetCC.Wizards.Theme
{
    public class ThemeWizardViewModel : WizardViewModel
    {
        public ThemeWizardViewModel(List<int> selectedDeviceIds) : base(selectedDeviceIds)
        {
            WizardWidth = 1000;
            WizardHeight = 600;

            LoadWizardCategorySteps();
            LoadWizardPageList();

            RefreshActionModel();
        }

        private void LoadWizardCategorySteps()
        {
            WizardCategorySteps.Add("Target Devices");
            WizardCategorySteps.Add("Select Images");
            WizardCategorySteps.Add("Summary");
            WizardCategorySteps.Add("Upload");
        }

        private void LoadWizardPageList()
        {
            WizardPageList.Add(new WizardPageItem { PageType = typeof(ThemeSelectTargetDevicePageView), PageCategory = 0 });
            WizardPageList.Add(new WizardPageItem { PageType = typeof(SelectWallpaperLogoFilePageView), PageCategory = 1 });
            WizardPageList.Add(new WizardPageItem { PageType = typeof(SummaryPageView), PageCategory = 2 });
            WizardPageList.Add(new WizardPageItem { PageType = typeof(TaskRunnerPageView), PageCategory = 3 });
        }

        public override void RefreshActionModel()
        {
            // Replaces the model outright, so selections stored in the previous instance are
            // dropped whenever this is called again.
            ActionModel = new ActionThemeModel(SelectedDeviceIds, "Theme");
        }
    }
}
