/*
 * Opens the clone-device wizard as a modal dialog. Execute creates a CloneDeviceWizardViewModel
 * seeded with the given device ids and stores it in vm. ShowDialog shows it in the shared
 * WizardView with one OK button.
 */
using System.Collections.Generic;

using DevExpress.Mvvm;

using VisuNetCC.Properties;
using VisuNetCC.Wizards;
using VisuNetCC.Wizards.CloneDevice;

namespace VisuNetCC.Commands
{
    internal class CloneDeviceWizardCommand
    {
        private readonly IDialogService dialogService;
        private WizardViewModel vm;

        public CloneDeviceWizardCommand(IDialogService dialogService)
        {
            this.dialogService = dialogService;
        }

        public void Execute(IList<int> initiallySelectedDeviceIds)
        {
            vm = new CloneDeviceWizardViewModel(initiallySelectedDeviceIds);
            ShowDialog();
        }

        private void ShowDialog()
        {
            var title = Strings.Wizard_CloneDevice_Title;
            // The dialog result is not used.
            dialogService.ShowDialog(MessageButton.OK, title, "WizardView", vm);
        }
    }
}
