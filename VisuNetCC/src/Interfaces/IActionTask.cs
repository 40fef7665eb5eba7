/*
 * Describes a cancellable unit of work for a named host. It exposes the task's start time,
 * progress, status and message, together with its steps and the current step, for display while
 * Execute runs.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

using VisuNetCC.Wizards.General.Models;

namespace VisuNetCC.Interfaces
{
    public interface IActionTask
    {
        DateTime StartTime { get; }

        string ActionType { get; set; }

        string HostName { get; }

        string Name { get; }

        double Progress { get; }

        ActionTaskStatus ActionTaskStatus { get; }

        string Message { get; }

        IActionStep CurrentStep { get; }

        ObservableCollection<IActionStep> Steps { get; set; }

        Task Execute(CancellationToken cancelToken);
    }
}
