/*
 * Describes an RFID flash action for a list of devices and one configuration file. For each device
 * it appends the task steps that carry out the flash with that file.
 */
using System.Collections.Generic;
using System.IO;
using VisuNetCC.Interfaces;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Wizards.General.Steps.Rfid;
using VisuNetCC.Wizards.General.Tasks;

namespace VisuNetCC.Wizards.Rfid.Models
{
    public class ActionRfidFlashModel : ActionModelBase
    {
        public FileInfo RfidConfigFilePath { get; set; }

        public ActionRfidFlashModel(List<int> deviceIds, string actionType, FileInfo configFileInfo) : base(deviceIds, actionType)
        {
            RfidConfigFilePath = configFileInfo;
        }

        public override void AddActionSteps(IActionTask task, int deviceId)
        {
            // Steps are appended in this order: a pre-check, entering maintenance mode (forced or
            // not per ForceMaintenanceMode), flashing the chosen file, then leaving maintenance
            // mode.
            task.Steps.Add(new PreCheckStep(true, true, true, true));
            task.Steps.Add(new EnterMaintenanceModeActionStep(forceMaintenanceMode: ForceMaintenanceMode));
            task.Steps.Add(new FlashRfidFirmwareActionStep(fileInfo: RfidConfigFilePath));
            task.Steps.Add(new LeaveMaintenanceModeActionStep());
        }
    }
}
