/*
 * Holds the restart choice for the restart wizard and builds the per-device task. For each device
 * it queues a pre-check, entering maintenance mode with the base model's force setting, and the
 * restart with the chosen option, in that order. A type converter localizes the restart option
 * values through the application's string resources.
 */
namespace VisuNetCC.Wizards.Restart.Models
{
    using System.Collections.Generic;
    using VisuNetCC.Interfaces;
    using VisuNetCC.Wizards.General.Models;
    using VisuNetCC.Wizards.General.Steps;
    using VisuNetCC.Wizards.General.Tasks;

    public class ActionRestartModel : ActionModelBase
    {
        public SelectRestartOptionEnum RestartOption { get; set; }

        public ActionRestartModel(List<int> deviceIds, string actionType)
            : base(deviceIds, actionType)
        {
        }

        /// <summary>
        /// The same three steps are added for every device; deviceId is not used here.
        /// </summary>
        public override void AddActionSteps(IActionTask task, int deviceId)
        {
            task.Steps.Add(new PreCheckStep(true, true, true, true));
            task.Steps.Add(new EnterMaintenanceModeActionStep(this.ForceMaintenanceMode));
            task.Steps.Add(new RestartActionStep(this.RestartOption));
        }
    }

    public class SelectRestartOptionEnumLocalizerTypeConverter : VisuNetCC4.Shared.Localization.EnumLocalizerTypeConverterBase<SelectRestartOptionEnum>
    {
        protected override System.Resources.ResourceManager ResourceManager => Properties.Strings.ResourceManager;
    }
}
