/*
 * Wizard page that, when shown, builds the factory reset tasks from the parent wizard's action
 * model, hands them to the action service and exposes them for display. Finishing is always
 * allowed.
 */
using DevExpress.Mvvm;
using System.Collections.ObjectModel;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Models.FactoryReset;

namespace VisuNetCC.Wizards.General.Pages.FactoryReset
{
    public class FactoryResetTaskRunnerPageViewModel : PageViewModelBase, ISupportWizardFinishCommand
    {
        private ObservableCollection<IActionTask> actionTasks;
		FactoryRestActionModelBase actionModel;

        public FactoryResetTaskRunnerPageViewModel()
        {
            this.ShowFinishButton = true;
        }

        public ObservableCollection<IActionTask> ActionTasks
        {
            get { return this.actionTasks; }
            set
            {
                this.SetProperty<ObservableCollection<IActionTask>>(ref this.actionTasks, value, "ActionTasks");
            }
        }
        /// <summary>
        /// RefreshActionModel is called before ActionModel is read, so the tasks come from the
        /// model as it stands after that call. The ObservableCollection constructor enumerates the
        /// lazily created tasks once, so the view and the action service receive the same task
        /// instances.
        /// </summary>
        public override void OnLoaded()
        {
            this.Parent.RefreshActionModel();
            this.actionModel = ((IAutoRunScriptWizardViewModel)this.Parent).ActionModel;
            var actionTasks = this.actionModel.CreateActionTasks();
            this.ActionTasks = new ObservableCollection<IActionTask>(actionTasks);

            var service = IoC.Instance.Get<IActionService>();
            service.AddActionTasks(this.ActionTasks);

            this.RaisePropertyChanged("ActionTasks");
        }

        public void OnFinish(System.ComponentModel.CancelEventArgs e)
        {
        }

        public bool CanFinish
        {
            get
            {
                return true;
            }
        }
    }
}
