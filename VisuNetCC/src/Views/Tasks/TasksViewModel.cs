/*
 * Empty navigation view model marked for DevExpress POCO generation, hence its protected
 * constructor.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;

namespace VisuNetCC.Views.Tasks
{
    [POCOViewModel]
    public class TasksViewModel : NavigationViewModelBase
    {
        protected TasksViewModel()
        { }
    }
}
