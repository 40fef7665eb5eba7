namespace VisuNetCC.Wizards.Convert.Models
{
    using System.Collections.Generic;
    using VisuNetCC.Db.Models;
    using VisuNetCC.Interfaces;
    using VisuNetCC.Wizards.General.Models;
    using VisuNetCC.Wizards.General.Steps;
    using VisuNetCC.Wizards.General.Tasks;

    /// <summary>Action to be performed when devices are converted to the right application/OS version.</summary>
    /// <seealso cref="ActionModelBase" />
    public class ActionConvertModel : ActionModelBase
    {
        private readonly List<DeviceModel> workingCopyDevices;

        /// <summary>Initializes a new instance of the <see cref="ActionConvertModel" /> class.</summary>
        /// <param name="deviceIds">The device ids.</param>
        /// <param name="actionType">Type of the action.</param>
        /// <param name="workingCopyDevices">The working copy devices.</param>
        public ActionConvertModel(List<int> deviceIds, string actionType, List<DeviceModel> workingCopyDevices)
            : base(deviceIds, actionType)
        {
            this.workingCopyDevices = workingCopyDevices;
        }

        /// <inheritdoc />
        public override void AddActionSteps(IActionTask task, int deviceId)
        {
            // The device must be online with downloaded data; the licence checks are skipped, as
            // the wizard assigns the new licences.
            task.Steps.Add(new PreCheckStep(true, true, false, false));
            task.Steps.Add(new ConvertStep(workingCopyDevices));
            // The update step runs after conversion, so it acts on the settings already converted.
            task.Steps.Add(new UpdateVisuNetCCStep(workingCopyDevices));
        }
    }
}
