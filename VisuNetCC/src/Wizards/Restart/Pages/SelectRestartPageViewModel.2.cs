/*
 * Wizard page that lets the user pick a restart option. On load it copies the option stored in the
 * parent wizard's ActionRestartModel into its selection, and on Next it writes the selection back,
 * so the model holds the value the restart step later receives.
 */
namespace VisuNetCC.Wizards.Restart.Pages
{
    using System;
    using System.Collections.Generic;
    using VisuNetCC.Wizards.Restart.Models;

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
        /// Lists every value of the enum, building a new array on each read.
        /// </summary>
        public IEnumerable<SelectRestartOptionEnum> RestartOptions => (SelectRestartOptionEnum[])Enum.GetValues(typeof(SelectRestartOptionEnum));

        public SelectRestartOptionEnum SelectedRestartOption { get; set; }

        public override void OnLoaded()
        {
            // Returns before touching Parent, which the cast below requires.
            if (DevExpress.Mvvm.ViewModelBase.IsInDesignMode)
            {
                return;
            }

            this.model = (ActionRestartModel)this.Parent.ActionModel;
            this.SelectedRestartOption = this.model.RestartOption;
            // The auto-property raises no change notification itself, so the binding is told
            // explicitly after the value is copied.
            this.RaisePropertyChanged(nameof(this.SelectedRestartOption));
        }

        /// <summary>
        /// Casts the parent's current action model again rather than using the field set in
        /// OnLoaded.
        /// </summary>
        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            var model = (ActionRestartModel)this.Parent.ActionModel;
            model.RestartOption = this.SelectedRestartOption;
        }
    }
}
