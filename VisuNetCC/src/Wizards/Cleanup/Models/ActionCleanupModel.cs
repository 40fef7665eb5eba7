/*
 * Defines the cleanup action: for each device's task it queues a pre-check step and then the
 * cleanup step itself.
 */
using System.Collections.Generic;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Wizards.General.Tasks;
using VisuNetCC.Wizards.General.Models;

namespace VisuNetCC.Wizards.Cleanup.Models
{
    class ActionCleanupModel : ActionModelBase
    {
        public ActionCleanupModel(List<int> deviceIds, string actionType) : base(deviceIds, actionType)
        {
        }

        public override void AddActionSteps(IActionTask task, int deviceId)
        {
            // Both steps are appended after whatever the task's step list already holds.
            task.Steps.Add(new PreCheckStep(true, true, true, true));
            task.Steps.Add(new CleanupActionStep());
        }
    }
}
