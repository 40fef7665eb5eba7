/*
 * Opens the download wizard for a given list of ids as a modal dialog with a single OK button; the
 * dialog result is not read.
 */
using System.Collections.Generic;
using DevExpress.Mvvm;
using VisuNetCC.Properties;
using VisuNetCC.Wizards;
using VisuNetCC.Wizards.Download;

namespace VisuNetCC.Commands
{
    public class DownloadWizardCommand
    {
        private readonly IDialogService dialogService;
        /// <summary>
        /// Holds the view model built in Execute; ShowDialog reads it, so Execute must assign it
        /// first.
        /// </summary>
        private WizardViewModel vm;

        public DownloadWizardCommand(IDialogService dialogService)
        {
            this.dialogService = dialogService;
        }

        public void Execute(List<int> initiallySelectedRms)
        {
            vm = new DownloadWizardViewModel(initiallySelectedRms);
            ShowDialog();
        }

        private void ShowDialog()
        {
            var title = Strings.Wizard_DownloadWizard_Title;
            dialogService.ShowDialog(MessageButton.OK, title, "WizardView", vm);
        }
    }
}
