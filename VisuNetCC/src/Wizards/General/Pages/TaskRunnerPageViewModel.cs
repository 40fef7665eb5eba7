/*
 * Final wizard page: on load it asks the parent's action model to create its tasks, exposes them
 * as ActionTasks, and passes the same collection to the application's action service. Finishing is
 * always allowed, and OnFinish adds no extra work.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Models;

namespace VisuNetCC.Wizards.General.Pages
{
    public class TaskRunnerPageViewModel : PageViewModelBase, ISupportWizardFinishCommand
    {
        public bool CanFinish { get; } = true;
        private ObservableCollection<IActionTask> actionTasks;
        private ActionModelBase actionModel;


        public TaskRunnerPageViewModel()
        {
            ShowFinishButton = true;
        }



        public ObservableCollection<IActionTask> ActionTasks
        {
            get
            {
                return actionTasks;
            }
            set
            {
                SetProperty(ref actionTasks, value, nameof(ActionTasks));
            }
        }

        public override void OnLoaded()
        {
            // DO NOT DELETE actionModel = Parent.ActionModel; LAZY INITIALIZE DOES NOT WORK!!!
            actionModel = Parent.ActionModel;
            // Tasks are created on every load, so loading the page twice creates and registers a
            // second set.
            var actionTasksFromModel = actionModel.CreateActionTasks();
            ActionTasks = new ObservableCollection<IActionTask>(actionTasksFromModel);

            // The service receives the same collection instance that the view binds to.
            IoC.Instance.Get<IActionService>().AddActionTasks(ActionTasks);

            RaisePropertyChanged(nameof(ActionTasks));
        }

        public void OnFinish(CancelEventArgs e)
        {
        }
    }
}
