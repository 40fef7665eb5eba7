/*
 * Defines the upload action: for each device task it appends, in this order, a pre-check with four
 * true flags, entering maintenance mode with ForceMaintenanceMode passed through, the upload
 * itself, and leaving maintenance mode.
 */
using VisuNetCC.Infrastructure.Services;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Wizards.General.Tasks;
using System.Collections.Generic;

namespace VisuNetCC.Wizards.Upload.Models
{
    public class ActionUploadModel : ActionModelBase
    {
        public ActionUploadModel(List<int> deviceIds, string actionType) : base(deviceIds, actionType)
        {
        }

        public override void AddActionSteps(IActionTask task, int deviceId)
        {
            task.Steps.Add(new PreCheckStep(true, true, true, true));
            task.Steps.Add(new EnterMaintenanceModeActionStep(ForceMaintenanceMode));
            task.Steps.Add(new UploadStep());
            task.Steps.Add(new LeaveMaintenanceModeActionStep());
        }
    }
}
