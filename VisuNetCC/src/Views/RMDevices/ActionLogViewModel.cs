/*
 * Gives the action log view the action service's shared list of tasks, sorted newest first, and a
 * command that copies a task's message to the clipboard. The constructor takes the collection from
 * IoC, builds its default view with a descending StartTime sort, and registers a lock so bindings
 * can follow changes to the collection.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

using DevExpress.Mvvm;

using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;

namespace VisuNetCC.Views.RMDevices
{
    public class ActionLogViewModel : ViewModelBase
    {
        private readonly object _syncLock = new object();

        public ActionLogViewModel()
        {
            this.ActionTasks = IoC.Instance.Get<IActionService>().ActionTasks;

            SyncCollection = CollectionViewSource.GetDefaultView(this.ActionTasks);
            // Sorting by StartTime descending puts the most recently started task at the top of
            // the log.
            SyncCollection.SortDescriptions.Add(new System.ComponentModel.SortDescription(nameof(IActionTask.StartTime), System.ComponentModel.ListSortDirection.Descending));
            if (this.SyncCollection is System.Windows.Data.ListCollectionView lcv)
            {
                // Live sorting re-sorts an item when its StartTime changes, not only when items
                // are added.
                lcv.IsLiveSorting = true;
                lcv.LiveSortingProperties.Add(nameof(IActionTask.StartTime));
            }

            // WPF takes _syncLock when it reads the collection, so collection changes raised off
            // the UI thread can reach the view. This protects only writers that take the same
            // lock.
            BindingOperations.EnableCollectionSynchronization(this.ActionTasks, _syncLock);

            this.CopyActionLogCommand = new DelegateCommand<IActionTask>(this.CopyActionLogCommandExecute);
        }

        public System.ComponentModel.ICollectionView SyncCollection { get; set; }

        /// <summary>
        /// Gets the action tasks.
        /// </summary>
        public ObservableCollection<IActionTask> ActionTasks { get; private set; }

        /// <summary>
        /// Gets the command that copies the message of an action task to the clipboard.
        /// </summary>
        public ICommand CopyActionLogCommand { get; private set; }

        private void CopyActionLogCommandExecute(IActionTask actionTaskToCopy)
        {
            Clipboard.SetText(actionTaskToCopy.Message);
        }
    }
}
