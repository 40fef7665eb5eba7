using DevExpress.Mvvm;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Data;
using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;

namespace VisuNetCC.Views.RMDevices
{
    /// <summary>
    /// The Viewmodel for the Action Log column
    /// </summary>
    public class ActionLogViewModel: ViewModelBase
    {
        /// <summary>
        /// Synchronisation object to get the sorting right after the wpf binding was activated.
        /// </summary>
        public ICollectionView SyncCollection { get; set; }

        private readonly object _syncLock = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        public ActionLogViewModel()
        {
            ActionTasks = IoC.Instance.Get<IActionService>().ActionTasks;

            /* Synchronisation of the sort order to make the newest payload to appear on the top of the log */
            SyncCollection = CollectionViewSource.GetDefaultView(ActionTasks);

            // The default view is shared by every binding to ActionTasks, so this sort applies
            // wherever the collection is shown without its own view.
            SyncCollection.SortDescriptions.Add(new SortDescription("StartTime", ListSortDirection.Descending));

            var listCollectionView = SyncCollection as ListCollectionView;
            if (listCollectionView != null)
            {
                // Without live sorting, an entry whose StartTime changes after it was added would
                // keep its old position.
                listCollectionView.IsLiveSorting = true;
                listCollectionView.LiveSortingProperties.Add("StartTime");
            }
            // Lets the action service add tasks from other threads; every access from outside the
            // UI thread must lock the same object.
            BindingOperations.EnableCollectionSynchronization(ActionTasks, _syncLock);
            CopyActionLogCommand = new DelegateCommand<IActionTask>(CopyActionLogCommandExecute);
        }

        private void CopyActionLogCommandExecute(IActionTask actionTaskToCopy)
        {
            // Throws if Message is null, and the clipboard can fail when another process holds it.
            Clipboard.SetText(actionTaskToCopy.Message);
        }

        /// <summary>
        /// Property for all action tasks (actions with its log information)
        /// </summary>
        public ObservableCollection<IActionTask> ActionTasks { get; private set; }

        /// <summary>
        /// Property for the command object, which is used to copy an actionlog's message to the clipboard.
        /// </summary>
        public ICommand CopyActionLogCommand { get; private set; }
    }
}
