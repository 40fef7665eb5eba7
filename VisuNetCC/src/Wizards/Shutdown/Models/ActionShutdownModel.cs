/*
 * Defines the per-device steps of a shutdown action. The steps run in order: a pre-check, then
 * entry into maintenance mode using the base ForceMaintenanceMode setting, then the shutdown
 * itself.
 */
using System.Collections.Generic;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Wizards.General.Tasks;
using VisuNetCC.Interfaces;

namespace VisuNetCC.Wizards.Shutdown.Models
{
    public class ActionShutdownModel : ActionModelBase
    {
        public ActionShutdownModel(List<int> deviceIds, string actionType) : base(deviceIds, actionType)
        {
        }
        
        public override void AddActionSteps(IActionTask task, int device)
        {
            // The same sequence is added for every device, whatever id is passed in.
            task.Steps.Add(new PreCheckStep(true, true, true, true));
            task.Steps.Add(new EnterMaintenanceModeActionStep(ForceMaintenanceMode));
            task.Steps.Add(new ShutDownActionStep());
        }
    }
}
