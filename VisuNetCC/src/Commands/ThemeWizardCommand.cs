/*
 * Opens the theme wizard as a modal dialog with a single OK button, starting from the device ids
 * passed to Execute.
 */
using System.Collections.Generic;
using DevExpress.Mvvm;
using VisuNetCC.Properties;
using VisuNetCC.Wizards;
using VisuNetCC.Wizards.Theme;

namespace VisuNetCC.Commands
{
    internal class ThemeWizardCommand
    {
        private readonly IDialogService dialogService;
        /// <summary>
        /// Replaced by a new ThemeWizardViewModel on every Execute, and read by ShowDialog.
        /// </summary>
        private WizardViewModel vm;

        public ThemeWizardCommand(IDialogService dialogService)
        {
            this.dialogService = dialogService;
        }

        public void Execute(List<int> initiallySelectedDeviceIds)
        {
            vm = new ThemeWizardViewModel(initiallySelectedDeviceIds);
            ShowDialog();

        }

        private void ShowDialog()
        {
            string dialogTitle = Strings.Wizard_ThemeWizard_Titel;
            dialogService.ShowDialog(MessageButton.OK, dialogTitle, "WizardView", vm);
        }

    }
}
