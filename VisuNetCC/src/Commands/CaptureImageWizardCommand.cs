/*
 * Opens the capture-image wizard in a dialog with a single OK button: Execute builds a
 * CaptureImageWizardViewModel preselecting the given device ids, and ShowDialog hosts it in the
 * shared WizardView.
 */
using System.Collections.Generic;
using DevExpress.Mvvm;
using VisuNetCC.Properties;
using VisuNetCC.Wizards;

namespace VisuNetCC.Commands;

internal class CaptureImageWizardCommand
{
    private readonly IDialogService dialogService;
    /// <summary>
    /// Replaced on every Execute and read by ShowDialog, so Execute must assign it before the
    /// dialog opens.
    /// </summary>
    private WizardViewModel vm;

    public CaptureImageWizardCommand(IDialogService dialogService)
    {
        this.dialogService = dialogService;
    }

    public void Execute(List<int> initiallySelectedDeviceIds)
    {
        vm = new Wizards.CaptureImage.CaptureImageWizardViewModel(initiallySelectedDeviceIds);
        ShowDialog();
    }

    private void ShowDialog()
    {
        var caption = Strings.Wizard_CaptureImageWizard_Titel;
        dialogService.ShowDialog(MessageButton.OK, caption, "WizardView", vm);
    }
}
