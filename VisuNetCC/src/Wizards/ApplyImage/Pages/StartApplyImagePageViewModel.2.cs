/*
 * Acts as the opening page of the apply-image wizard: it hides Back, shows Next and Cancel, and
 * lets navigation proceed in both directions without doing any work on load or when leaving the
 * page.
 */
using System.ComponentModel;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Localization.Interfaces;
using VisuNetCC.Models;
using VisuNetCC.Wizards.ApplyImage.Steps;
using VisuNetCC4.Shared;
using VisuNetCC4.Shared.Services;

namespace VisuNetCC.Wizards.ApplyImage.Pages
{
    public class StartApplyImagePageViewModel : PageViewModelBase, DevExpress.Mvvm.ISupportWizardNextCommand, DevExpress.Mvvm.ISupportWizardBackCommand
    {
        public StartApplyImagePageViewModel()
        {
            this.ShowBackButton = false;
            this.ShowNextButton = true;
            this.ShowCancelButton = true;
        }

        public override void OnLoaded()
        {
        }

        /// <summary>
        /// Always true, so Next is usable without any input on this page.
        /// </summary>
        public bool CanGoForward => true;

        public void OnGoForward(CancelEventArgs e)
        {
        }

        public bool CanGoBack => true;

        public void OnGoBack(CancelEventArgs e)
        {
        }
    }
}
