/*
 * Design-time sample data for the task runner page. Test carries host name, progress and status
 * values, and the design-time view model returns three fixed entries in the succeeded, failed and
 * waiting-for-maintenance-mode states.
 */
using System.Collections.ObjectModel;
using VisuNetCC.Wizards.General.Models;

namespace VisuNetCC.Wizards.General.Pages
{
    public class Test
    {
        public string HostName { get; set; }

        public int ProgressPercent { get; set; }

        public ActionTaskStatus Status { get; set; }
    }


    public class TaskRunnerPageViewModelDesignTime : PageViewModelBase
    {
        public ObservableCollection<Test> ActionTasks
        {
            get
            {
                // A new collection is built on every get, so changes made to a returned collection
                // are never kept.
                var actionTasks = new ObservableCollection<Test>();

                var task1 = new Test()
                {
                    HostName = "Test",
                    ProgressPercent = 50,
                    Status = ActionTaskStatus.Succeeded
                };
                actionTasks.Add(task1);

                var task2 = new Test()
                {
                    HostName = "Test2",
                    ProgressPercent = 20,
                    Status = ActionTaskStatus.Failed
                };
                actionTasks.Add(task2);

                var task3 = new Test()
                {
                    HostName = "aaa SortTest",
                    ProgressPercent = 80,
                    Status = ActionTaskStatus.WaitingForMaintenanceMode
                };
                actionTasks.Add(task3);

                return actionTasks;
            }
        }
    }
}
