/*
 * Backs the final wizard page. It turns the parent wizard's action model into action tasks,
 * exposes them as a bindable collection, and hands the same collection to the application's
 * IActionService. Only Finish is shown on this page, and it is always allowed.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Models;
using DevExpress.Mvvm;

namespace VisuNetCC.Wizards.General.Pages
{
    public class TaskRunnerPageViewModel : PageViewModelBase, ISupportWizardFinishCommand
    {
        #region Fields
        /// <summary>
        /// Null until OnLoaded replaces it with the tasks of the current action model.
        /// </summary>
        private ObservableCollection<IActionTask> actionTasks;
        
        private ActionModelBase actionModel;

        #endregion

        #region Properties

        public bool CanFinish { get; } = true;

        public TaskRunnerPageViewModel()
        {
            this.ShowFinishButton = true;
        }

        public ObservableCollection<IActionTask> ActionTasks
        {
            get
            {
                return this.actionTasks;
            }

            set
            {
                this.SetProperty(ref this.actionTasks, value, nameof(this.ActionTasks));
            }
        }

        #endregion

        #region Overrides
        public override void OnLoaded()
        {
            this.actionModel = this.Parent.ActionModel;

            // Tasks are created each time the page loads, so loading it again produces and submits
            // a new set.
            var items = this.actionModel.CreateActionTasks();
            this.ActionTasks = new ObservableCollection<IActionTask>(items);
            
            var actionService = IoC.Instance.Get<IActionService>();
            
            actionService.AddActionTasks(this.ActionTasks);

            this.RaisePropertyChanged(nameof(this.ActionTasks));
        }

        #endregion
        
        #region DevExpress Implementations

        public void OnFinish(CancelEventArgs e)
        {
        }
        
        #endregion
    }
}
