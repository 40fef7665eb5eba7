/*
 * Status enums for action steps and for action tasks; the task list adds queueing, initializing,
 * maintenance-mode waiting and canceling.
 */
using System.ComponentModel;

namespace VisuNetCC.Wizards.General.Models
{
    public enum ActionStepStatus
    {
        Waiting,
        Running,
        Failed,
        Succeeded,
    }

    /// <summary>
    /// String conversion of task statuses, such as for display, goes through the named converter.
    /// </summary>
    [TypeConverter(typeof(ActionTaskStatusLocalizerTypeConverter))]
    public enum ActionTaskStatus
    {
        Queued,
        Initializing,
        WaitingForMaintenanceMode,
        Running,
        Failed,
        Canceled,
        Succeeded,
    }
}
