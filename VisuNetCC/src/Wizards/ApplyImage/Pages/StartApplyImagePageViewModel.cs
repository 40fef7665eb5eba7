/*
 * First page of the apply-image wizard: it hides Back, shows Next and Cancel, and lets navigation
 * proceed without doing any work.
 */
using System.ComponentModel;
using DevExpress.Mvvm;

namespace VisuNetCC.Wizards.ApplyImage.Pages;

public class StartApplyImagePageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand {
    /// <summary>
    /// Initializes a new instance of the <see cref="StartApplyImagePageViewModel"/> class.
    /// </summary>
    public StartApplyImagePageViewModel() {
        ShowBackButton   = false;
        ShowNextButton   = true;
        ShowCancelButton = true;
    }

    public override void OnLoaded() {
    }

    public bool CanGoForward
        => true;

    /// <summary>
    /// Leaving e.Cancel unset lets the wizard move to the next page.
    /// </summary>
    public void OnGoForward(CancelEventArgs e) {
    }

    public bool CanGoBack
        => true;

    public void OnGoBack(CancelEventArgs e) {
    }
}
