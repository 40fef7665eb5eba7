/*
 * Describes the firmware update for each device as six ordered steps. These are a pre-check with
 * all four flags on, entering maintenance mode, removing old firmware, transferring the update
 * file, performing the update and leaving maintenance mode. FirmwareUpdateFilePath is read when
 * AddActionSteps runs, so it has to be assigned beforehand; the firmware file page does this on
 * Next.
 */
using DevExpress.Mvvm;
using System.Collections.Generic;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Steps.FirmwareUpdate;
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Wizards.General.Tasks;
using VisuNetCC4.Shared.Models;

namespace VisuNetCC.Wizards.FirmwareUpdate.Models
{
    public class ActionFirmwareUpdateModel : ActionModelBase
    {
        public IFileInfo FirmwareUpdateFilePath { get; set; }

        public FirmwareUpdateInfo FirmwareUpdateInfo { get; set; }

        public ActionFirmwareUpdateModel(List<int> deviceIds, string actionType) : base(deviceIds, actionType) { }

        public override void AddActionSteps(IActionTask task, int deviceId)
        {
            task.Steps.Add(new PreCheckStep(true, true, true,true));
            // ForceMaintenanceMode comes from the base model and is passed with its value at the
            // time the steps are added.
            task.Steps.Add(new EnterMaintenanceModeActionStep(ForceMaintenanceMode));
            task.Steps.Add(new RemoveOldFirmwareActionStep());
            task.Steps.Add(new TransferUpdateFileActionStep(FirmwareUpdateFilePath));
            task.Steps.Add(new PerformUpdateActionStep(FirmwareUpdateFilePath));
            task.Steps.Add(new LeaveMaintenanceModeActionStep());
        }
    }
}
