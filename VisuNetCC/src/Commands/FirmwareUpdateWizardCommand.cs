/*
 * Opens the firmware update wizard for a given list of ids as a modal dialog with one OK button,
 * using the same WizardView view as the download wizard; the dialog result is ignored.
 */
using System.Collections.Generic;
using System.Windows;
using DevExpress.Mvvm;
using VisuNetCC.Properties;
using VisuNetCC.Wizards;
using VisuNetCC.Wizards.FirmwareUpdate;

namespace VisuNetCC.Commands
{
    /// <summary>
    /// Provides a service for the firmware update wizard.
    /// </summary>
    class FirmwareUpdateWizardCommand
    {
        private readonly IDialogService dialogService;
        private WizardViewModel vm;

        public FirmwareUpdateWizardCommand(IDialogService dialogService)
        {
            this.dialogService = dialogService;
        }

        public void Execute(List<int> initiallySelectedRms)
        {
            // A new view model is created for each run, so no wizard state carries over between
            // executions.
            vm = new FirmwareUpdateWizardViewModel(initiallySelectedRms);
            ShowDialog();
        }

        private void ShowDialog()
        {
            var title = Strings.Wizard_FirmwareUpdateWizard_Titel;
            dialogService.ShowDialog(MessageButton.OK, title, "WizardView", vm);
        }
    }
}
