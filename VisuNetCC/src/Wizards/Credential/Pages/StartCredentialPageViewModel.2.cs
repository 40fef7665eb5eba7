/*
 * View model for the first wizard page: it hides Back, shows Next and Cancel, and allows
 * navigation in both directions without doing any work on load or when moving.
 */
using System.ComponentModel;
using DevExpress.Mvvm;
using VisuNetCC.Wizards.General.Pages;

namespace VisuNetCC.Wizards.Credential.Pages;

public class StartCredentialPageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand
{
    public StartCredentialPageViewModel()
    {
        ShowBackButton = false;
        ShowNextButton = true;
        ShowCancelButton = true;
    }

    public override void OnLoaded()
    {
        // Nothing to do
    }

    public bool CanGoForward => true;

    public void OnGoForward(CancelEventArgs e)
    {
        // Nothing to do
    }

    /// <summary>
    /// Returns true even though the constructor hides the Back button.
    /// </summary>
    public bool CanGoBack => true;

    public void OnGoBack(CancelEventArgs e)
    {
        // Nothing to do
    }
}
