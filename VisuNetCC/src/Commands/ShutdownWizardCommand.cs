/*
 * Opens the shutdown wizard as a modal dialog with a single OK button, starting from the device
 * ids passed to Execute.
 */
using System.Collections.Generic;
using DevExpress.Mvvm;
using VisuNetCC.Properties;
using VisuNetCC.Wizards;
using VisuNetCC.Wizards.Shutdown;

namespace VisuNetCC.Commands
{
    internal class ShutdownWizardCommand
    {
        private readonly IDialogService dialogService;
        /// <summary>
        /// Replaced by a new ShutdownWizardViewModel on every Execute, and read by ShowDialog.
        /// </summary>
        private WizardViewModel vm;

        public ShutdownWizardCommand(IDialogService dialogService)
        {
            this.dialogService = dialogService;
        }

        public void Execute(List<int> initiallySelectedDeviceIds)
        {
            vm = new ShutdownWizardViewModel(initiallySelectedDeviceIds);
            ShowDialog();

        }

        private void ShowDialog()
        {
            string dialogTitle = Strings.Wizard_ShutdownWizard_Titel;
            dialogService.ShowDialog(MessageButton.OK, dialogTitle, "WizardView", vm);
        }
    }
}
