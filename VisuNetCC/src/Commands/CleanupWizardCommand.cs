/*
 * Opens the cleanup wizard as a modal dialog. Execute creates a CleanupWizardViewModel seeded with
 * the given device ids and keeps it in vm. ShowDialog then shows it in the shared WizardView with
 * a single OK button.
 */
using System.Collections.Generic;

using DevExpress.Mvvm;

using VisuNetCC.Properties;
using VisuNetCC.Wizards;
using VisuNetCC.Wizards.Cleanup;

namespace VisuNetCC.Commands
{
    internal class CleanupWizardCommand
    {
        private readonly IDialogService dialogService;
        private WizardViewModel vm;

        public CleanupWizardCommand( IDialogService dialogService)
        {
            this.dialogService = dialogService;
        }

        public void Execute(List<int> initiallySelectedDeviceIds)
        {
            vm = new CleanupWizardViewModel(initiallySelectedDeviceIds);
            ShowDialog();
        }

        private void ShowDialog()
        {
            var title = Strings.Wizard_CleanupWizard_Titel;
            // The returned command is ignored.
            dialogService.ShowDialog(MessageButton.OK, title, "WizardView", vm);

        }
    }
}
