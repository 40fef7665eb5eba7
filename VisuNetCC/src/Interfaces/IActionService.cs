/*
 * Exposes an observable collection of action tasks, with members to add tasks, clear finished ones
 * and start a background thread.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace VisuNetCC.Interfaces
{
    internal interface IActionService
    {
        ObservableCollection<IActionTask> ActionTasks { get; }

        void AddActionTasks(IEnumerable<IActionTask> actionTasks);

        void ClearFinishedTasks();

        void StartActionBackgroundThread();
    }
}
