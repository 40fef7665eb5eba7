/*
 * Opens the convert wizard as a modal dialog. Execute creates a ConvertWizardViewModel from the
 * given device ids and keeps it in vm. ShowDialog displays it in the shared WizardView with a
 * single OK button.
 */
using System.Collections.Generic;

using DevExpress.Mvvm;

using VisuNetCC.Properties;
using VisuNetCC.Wizards;
using VisuNetCC.Wizards.Convert;

namespace VisuNetCC.Commands
{
    public class ConvertWizardCommand
    {
        private readonly IDialogService dialogService;
        private WizardViewModel vm;

        public ConvertWizardCommand( IDialogService dialogService)
        {
            this.dialogService = dialogService;
        }

        public void Execute(List<int> initiallySelecteDeviceIds)
        {
            vm = new ConvertWizardViewModel(initiallySelecteDeviceIds);
            ShowDialog();
        }

        private void ShowDialog()
        {
            var title = Strings.Wizard_ConvertWizard_Title;
            // The dialog result is discarded.
            dialogService.ShowDialog(MessageButton.OK, title, "WizardView", vm);
        }
    }
}
