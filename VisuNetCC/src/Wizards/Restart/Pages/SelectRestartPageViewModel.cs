/*
 * View model for the page where the user picks a restart option. It moves the choice between the
 * page and the wizard's ActionRestartModel.
 */
using VisuNetCC.Wizards.Restart.Models;
using System;
using System.Collections.Generic;

namespace VisuNetCC.Wizards.Restart.Pages
{
    public class SelectRestartPageViewModel : PageViewModelBase
    {
        private ActionRestartModel model;

        public SelectRestartPageViewModel()
        {
            this.ShowBackButton = true;
            this.ShowNextButton = true;
            this.ShowCancelButton = true;
        }

        /// <summary>
        /// Lists every value of the enum, so a new enum member appears on the page without code
        /// changes.
        /// </summary>
        public IEnumerable<SelectRestartOptionEnum> RestartOptions =>
            (SelectRestartOptionEnum[])Enum.GetValues(typeof(SelectRestartOptionEnum));
        public SelectRestartOptionEnum SelectedRestartOption { get; set; }

        public override void OnLoaded()
        {
            // In the designer there is no parent wizard model to read from.
            if (DevExpress.Mvvm.ViewModelBase.IsInDesignMode)
            {
                return;
            }

            this.model = (ActionRestartModel)this.Parent.ActionModel;
            this.SelectedRestartOption = this.model.RestartOption;

            // SelectedRestartOption is a plain auto-property, so the view is told about the loaded
            // value explicitly.
            this.RaisePropertyChanged(nameof(this.SelectedRestartOption));
        }

        /// <summary>
        /// The choice is written back only when the user moves forward, so leaving the page another
        /// way keeps the model's previous option.
        /// </summary>
        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {

            var model = (ActionRestartModel)this.Parent.ActionModel;

            model.RestartOption = SelectedRestartOption;
        }
    }
}
