/*
 * A wizard page with no logic of its own: it hides Back, shows Next and Cancel, and always allows
 * moving forward or back. Its load, forward and back hooks do nothing.
 */
using DevExpress.Mvvm;

namespace VisuNetCC.Wizards.CaptureImage.Pages
{
    public class StartCaptureImagePageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand
    {
        public StartCaptureImagePageViewModel()
        {
            ShowBackButton = false;
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        public override void OnLoaded()
        {
        }

        public bool CanGoForward => true;

        public void OnGoForward(System.ComponentModel.CancelEventArgs e)
        {
        }

        public bool CanGoBack => true;

        public void OnGoBack(System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}
