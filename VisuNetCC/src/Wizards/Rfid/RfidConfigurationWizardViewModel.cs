/*
 * Sets up a five-step RFID configuration wizard for the device ids it is given. The step names and
 * the page list are filled in the constructor, and the window size is fixed at 1000 by 600.
 * RefreshActionModel builds an RFID flash action from the current device ids and SelectedConfig.
 */
using System.Collections.Generic;
using System.IO;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Pages;
using VisuNetCC.Wizards.Rfid.Models;
using VisuNetCC.Wizards.Rfid.Pages;

namespace VisuNetCC.Wizards.Rfid
{
    internal class RfidConfigurationWizardViewModel : WizardViewModel
    {
        public RfidConfigurationWizardViewModel(IList<int> selectedDeviceIds) : base(selectedDeviceIds)
        {
            LoadWizardCategorySteps();
            LoadWizardPageList();

            WizardWidth = 1000;
            WizardHeight = 600;
        }

        public FileInfo SelectedConfig { get; set; }

        private void LoadWizardCategorySteps()
        {
            WizardCategorySteps.Add("Welcome");
            WizardCategorySteps.Add("Select Configuration");
            WizardCategorySteps.Add("Target Devices");
            WizardCategorySteps.Add("Summary");
            WizardCategorySteps.Add("Execute");
        }

        private void LoadWizardPageList()
        {
            // PageCategory values 0 to 4 match the positions of the five step names added in
            // LoadWizardCategorySteps, so this page belongs to "Welcome" and the last page to
            // "Execute".
            WizardPageList.Add(new WizardPageItem() { PageType = typeof(WelcomePageView), PageCategory = 0 });
            WizardPageList.Add(new WizardPageItem() { PageType = typeof(SelectConfigPageView), PageCategory = 1 });
            WizardPageList.Add(new WizardPageItem() { PageType = typeof(SelectTargetDeviceView), PageCategory = 2 });
            WizardPageList.Add(new WizardPageItem() { PageType = typeof(SummaryPageView), PageCategory = 3 });
            WizardPageList.Add(new WizardPageItem() { PageType = typeof(TaskRunnerPageView), PageCategory = 4 });
        }

        public override void RefreshActionModel()
        {
            // Reads SelectedDeviceIds and SelectedConfig at call time, so a config chosen later
            // reaches the action only if this is called again.
            ActionModel = new ActionRfidFlashModel(SelectedDeviceIds, "RFID Configuration", SelectedConfig);
        }
    }
}
