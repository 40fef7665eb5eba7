/*
 * Base for factory-reset actions. It holds an action type label and the per-device wrappers, and
 * turns them into tasks. CreateActionTasks is an iterator: each FactoryResetActionTask is created,
 * labeled and filled with steps by the subclass's AddActionSteps only as it is enumerated.
 * Enumerating the result twice therefore builds a fresh set of tasks each time.
 */
using System.Collections.Generic;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Tasks;

namespace VisuNetCC.Wizards.General.Models.FactoryReset
{
    public abstract class FactoryRestActionModelBase : IActionModel
    {
        private bool _forceMaintenanceMode = true;
        /// <summary>
        /// Starts empty. The tasks take their device ids from the wrappers, not from this list.
        /// </summary>
        private readonly List<int> _deviceIds = new List<int>();
        public List<AutoRunScriptWrapper> AutoRunScriptWrappers { get; private set; }
        public string ActionType { get; set; }

        public IEnumerable<IActionTask> CreateActionTasks()
        {
            foreach (var autoRunScriptWrapper in AutoRunScriptWrappers)
            {
                var actionTask = new FactoryResetActionTask(autoRunScriptWrapper.DeviceId,autoRunScriptWrapper);
                actionTask.ActionType = ActionType;

                // The steps are added before the task is yielded, so callers always receive tasks
                // whose step lists are already filled.
                AddActionSteps(actionTask, autoRunScriptWrapper.DeviceId, autoRunScriptWrapper);
                yield return actionTask;
            }
        }

        public bool ForceMaintenanceMode => _forceMaintenanceMode;
        public List<int> DeviceIds => _deviceIds;

        public FactoryRestActionModelBase(string actionType, List<AutoRunScriptWrapper> autoRunScriptWrappers)
        {
            ActionType = actionType;
            AutoRunScriptWrappers = autoRunScriptWrappers;
        }

        public abstract void AddActionSteps(IActionTask task, int deviceId, AutoRunScriptWrapper autoRunScriptWrapper);
        
    }
}
