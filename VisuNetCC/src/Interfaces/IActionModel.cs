/*
 * Describes an action over a set of device ids that creates the tasks which carry it out.
 */
using System.Collections.Generic;

namespace VisuNetCC.Interfaces
{
    internal interface IActionModel
    {
        List<int> DeviceIds { get; }

        bool ForceMaintenanceMode { get; }

        string ActionType { get; set; }

        IEnumerable<IActionTask> CreateActionTasks();
    }
}
