/*
 * Defines the per-device work of the download action: each task gets a pre-check with all four
 * flags set to false, then the download step, in that order.
 */
using System.Collections.Generic;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Wizards.General.Tasks;

namespace VisuNetCC.Wizards.Download.Models
{
    public class ActionDownloadModel : ActionModelBase
    {
        public ActionDownloadModel(List<int> deviceIds, string actionType) : base(deviceIds, actionType)
        {
        }

        public override void AddActionSteps(IActionTask task, int deviceId)
        {
            task.Steps.Add(new PreCheckStep(false, false, false, false));

            task.Steps.Add(new DownloadStep());
        }
    }
}
