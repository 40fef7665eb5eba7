/*
 * A factory-reset action that runs an auto-run script on each device. For every wrapper, the base
 * class creates a task, and AddActionSteps appends four steps in order: pre-check, enter
 * maintenance mode, start the script, then monitor it.
 */
using System.Collections.Generic;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Wizards.General.Steps.FactoryReset;
using VisuNetCC.Wizards.General.Tasks;

namespace VisuNetCC.Wizards.General.Models.FactoryReset
{
    public class FactoryRestActionAutoRunScriptModel : FactoryRestActionModelBase
    {
        
        public FactoryRestActionAutoRunScriptModel(string actionType, List<AutoRunScriptWrapper> autoRunScriptWrappers) : base(actionType, autoRunScriptWrappers)
        {
        }



        public override void AddActionSteps(IActionTask task, int device, AutoRunScriptWrapper autoRunScriptWrapper)
        {
            task.Steps.Add(new PreCheckStep(true, true, true, true));
            // The base class field behind ForceMaintenanceMode starts true and is never changed
            // there, so this step is always built with true.
            task.Steps.Add(new EnterMaintenanceModeActionStep(ForceMaintenanceMode));
            task.Steps.Add(new StartAutoRunScriptStep());
            task.Steps.Add(new MonitorAutoRunScriptStep());
        }
    }
}
