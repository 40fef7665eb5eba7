/*
 * Defines the clone action that runs for each target device. It passes the wizard's shared
 * CloneDeviceModel into the step that stores the clone.
 */
using System.Collections.Generic;

using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Wizards.General.Tasks;

namespace VisuNetCC.Wizards.CloneDevice.Model
{
    public class ActionCloneModel : ActionModelBase
    {
        /// <summary>
        /// Shared wizard state. The same instance goes to every SaveCloneIntoDbStep this action
        /// creates.
        /// </summary>
        private readonly CloneDeviceModel cloneDeviceModel;

        public ActionCloneModel(List<int> deviceIds, string actionType, CloneDeviceModel cloneDeviceModel) : base(deviceIds, actionType)
        {
            this.cloneDeviceModel = cloneDeviceModel;
        }

        /// <summary>
        /// Appends the steps in the order they run for one device. The clone is saved to the
        /// database before maintenance mode is entered and the settings are uploaded.
        /// </summary>
        public override void AddActionSteps(IActionTask task, int deviceId)
        {
            // Run PreCheckStep test
            task.Steps.Add(new PreCheckStep(true, false, false, false));
            // Save the clone into the database
            task.Steps.Add(new SaveCloneIntoDbStep(cloneDeviceModel));
            // Enter Maintenance Mode
            task.Steps.Add(new EnterMaintenanceModeActionStep(ForceMaintenanceMode));
            // Upload the settings
            task.Steps.Add(new UploadStep());
            // Leave Maintenance Mode
            task.Steps.Add(new LeaveMaintenanceModeActionStep());
        }
    }
}
