/*
 * Opens the credential wizard. Each Execute creates a fresh CredentialWizardViewModel, stores it
 * in vm and shows it in WizardView with an OK button and a fixed English title. The dialog's
 * result is ignored.
 */
using DevExpress.Mvvm;

using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Properties;
using VisuNetCC.Wizards;
using VisuNetCC.Wizards.Credential;

namespace VisuNetCC.Commands
{
    public class CredentialWizardCommand
    {
        private readonly IDialogService dialogService;
        private WizardViewModel vm;

        public CredentialWizardCommand(IDialogService dialogService)
        {
            this.dialogService = dialogService;
        }

        public void Execute()
        {
            vm = new CredentialWizardViewModel();
            ShowDialog();
        }


        private void ShowDialog()
        {
            var title = "Credential Wizard";
            dialogService.ShowDialog(MessageButton.OK, title, "WizardView", vm);
        }
    }
}
