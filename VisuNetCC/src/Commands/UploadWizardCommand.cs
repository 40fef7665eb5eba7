/*
 * Opens the upload wizard as a modal dialog with a single OK button, starting from the device ids
 * passed to Execute.
 */
using System.Collections.Generic;
using DevExpress.Mvvm;
using VisuNetCC.Properties;
using VisuNetCC.Wizards;
using VisuNetCC.Wizards.Upload;

namespace VisuNetCC.Commands
{
    public class UploadWizardCommand
    {
        private readonly IDialogService dialogService;
        /// <summary>
        /// Replaced by a new UploadWizardViewModel on every Execute, and read by ShowDialog.
        /// </summary>
        private WizardViewModel vm;

        public UploadWizardCommand(IDialogService dialogService)
        {
            this.dialogService = dialogService;
        }

        public void Execute(List<int> initiallySelectedDeviceIds)
        {
            vm = new UploadWizardViewModel(initiallySelectedDeviceIds);
            ShowDialog();

        }

        private void ShowDialog()
        {
            string dialogTitle = Strings.Wizard_UploadWizard_Title;
            dialogService.ShowDialog(MessageButton.OK, dialogTitle, "WizardView", vm);
        }

    }
}
