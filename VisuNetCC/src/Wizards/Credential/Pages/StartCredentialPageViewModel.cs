/*
 * Provides the wizard's opening page, which hides Back and shows Next and Cancel. It allows both
 * navigation directions unconditionally and does no work on load.
 */
using System.ComponentModel;
using DevExpress.Mvvm;

namespace VisuNetCC.Wizards.Credential.Pages
{
    public class StartCredentialPageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand
    {
        #region Constructors

        public StartCredentialPageViewModel()
        {
            ShowBackButton = false;
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        #endregion

        #region Methods

        public override void OnLoaded()
        {

        }

        #endregion

        #region ISupportWizardNextCommand

        public bool CanGoForward => true;

        /// <summary>
        /// e.Cancel is left untouched, so this page never vetoes moving forward.
        /// </summary>
        public void OnGoForward(CancelEventArgs e)
        {

        }

        #endregion

        #region ISupportWizardBackCommand

        public bool CanGoBack => true;

        public void OnGoBack(CancelEventArgs e)
        {

        }
        #endregion
    }
}
