/*
 * Backs the first wizard page, which only allows moving forward or cancelling and exposes a fixed
 * web address for the view.
 */
using DevExpress.Mvvm;
using System;
using System.ComponentModel;

namespace VisuNetCC.Wizards.Rfid.Pages
{
    public class WelcomePageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand
    {
        public Uri NavigateUri { get; }

        public WelcomePageViewModel()
        {
            ShowBackButton = false;
            ShowNextButton = true;
            ShowCancelButton = true;
            // The address is built once here and never changes afterwards.
            NavigateUri = new Uri("https://www.dallatix-rfid.com/int/dallatix-software");
        }

        public override void OnLoaded()
        {
        }

        public bool CanGoForward => true;

        public void OnGoForward(CancelEventArgs e)
        {
        }

        /// <summary>
        /// This is the entry page, so going back is refused, matching the hidden back button.
        /// </summary>
        public bool CanGoBack => false;

        public void OnGoBack(CancelEventArgs e)
        {
        }
    }
}
