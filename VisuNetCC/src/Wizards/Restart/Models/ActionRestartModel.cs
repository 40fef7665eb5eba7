/*
 * Wizard action model for restarting devices. It holds the chosen restart option and builds each
 * device's step list: pre-check, enter maintenance mode, then restart with that option.
 */
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Wizards.General.Tasks;
using System.Collections.Generic;

namespace VisuNetCC.Wizards.Restart.Models
{
    public class ActionRestartModel : ActionModelBase
    {
        public ActionRestartModel(List<int> deviceIds, string actionType) : base(deviceIds, actionType)
        {

        }

        public SelectRestartOptionEnum RestartOption { get; set; }

        /// <summary>
        /// RestartOption is read when the steps are built, so it must be set before this runs.
        /// Changes made afterwards do not reach steps that already exist.
        /// </summary>
        public override void AddActionSteps(IActionTask task, int deviceId)
        {
            task.Steps.Add(new PreCheckStep(true, true, true, true));
            
            task.Steps.Add(new EnterMaintenanceModeActionStep(this.ForceMaintenanceMode));
            
            task.Steps.Add(new RestartActionStep(this.RestartOption));
        }
    }
}
