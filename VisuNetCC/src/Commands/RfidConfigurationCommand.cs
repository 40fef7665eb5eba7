/*
 * Opens the RFID configuration wizard as a modal dialog with a single OK button, starting from the
 * device ids passed to Execute.
 */
using System.Collections.Generic;
using DevExpress.Mvvm;
using VisuNetCC.Properties;
using VisuNetCC.Wizards;
using VisuNetCC.Wizards.Rfid;

namespace VisuNetCC.Commands
{
    internal class RfidConfigurationCommand
    {
        private readonly IDialogService dialogService;
        /// <summary>
        /// Replaced by a new RfidConfigurationWizardViewModel on every Execute, and read by
        /// ShowDialog.
        /// </summary>
        private WizardViewModel vm;

        public RfidConfigurationCommand(IDialogService dialogService)
        {
            this.dialogService = dialogService;
        }

        public void Execute(IList<int> initiallySelectedDeviceIds)
        {
            vm = new RfidConfigurationWizardViewModel(initiallySelectedDeviceIds);
            ShowDialog();

        }

        private void ShowDialog()
        {
            string dialogTitle = Strings.Wizard_RfidConfigWizard_Title;
            dialogService.ShowDialog(MessageButton.OK, dialogTitle, "WizardView", vm);
        }
    }
}
