/*
 * Supplies fixed sample data shaped like the task runner page's task list. It consists of a small
 * Test row type with host name, progress and status, and a page model whose ActionTasks getter
 * returns three rows.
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
                // A new collection is built on every read, so changes to a returned list do not
                // persist. The rows cover the Succeeded, Failed and WaitingForMaintenanceMode
                // statuses.
                var list = new ObservableCollection<Test>();
                
                var item1 = new Test
                {
                    HostName = "Test",
                    ProgressPercent = 50,
                    Status = ActionTaskStatus.Succeeded
                };

                list.Add(item1);

                var item2 = new Test
                {
                    HostName = "Test2",
                    ProgressPercent = 20,
                    Status = ActionTaskStatus.Failed
                };

                list.Add(item2);

                var item3 = new Test
                {
                    HostName = "aaa SortTest",
                    ProgressPercent = 80,
                    Status = ActionTaskStatus.WaitingForMaintenanceMode
                };

                list.Add(item3);

                return list;
            }
        }
    }
}
