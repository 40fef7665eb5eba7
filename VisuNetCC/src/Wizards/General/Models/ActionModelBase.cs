/*
 * Base for action models that turn a list of device ids into one ActionTask per device, with
 * subclasses supplying each task's steps through AddActionSteps.
 */
using System.Collections.Generic;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Tasks;

namespace VisuNetCC.Wizards.General.Models
{
    public abstract class ActionModelBase : IActionModel
    {
        public ActionModelBase(List<int> deviceIds, string actionType)
        {
            this.DeviceIds = deviceIds;
            this.ActionType = actionType;
        }
        public List<int> DeviceIds { get; set; }
        public string ActionType { get; set; }
        /// <summary>
        /// The iterator is lazy: tasks are built only while the result is enumerated, and every new
        /// enumeration builds fresh ActionTask objects and calls AddActionSteps again.
        /// </summary>
        public virtual IEnumerable<IActionTask> CreateActionTasks()
        {
            // Run all device tasks together
            foreach (var deviceId in this.DeviceIds)
            {
                var actionTask = new ActionTask(deviceId);
                actionTask.ActionType = this.ActionType;
                this.AddActionSteps(actionTask, deviceId);
                yield return actionTask;
            }
        }

        public bool ForceMaintenanceMode { get; set; } = true;
        public abstract void AddActionSteps(IActionTask task, int deviceId);
    }
}
