/*
 * Defines the auto-logon-only credential action. Each device task gets a precheck, entry into
 * maintenance mode, the auto-logon update from the wizard model, and leaving maintenance mode.
 */
using System.Collections.Generic;
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Wizards.General.Steps.Credential;
using VisuNetCC.Wizards.General.Tasks;
using VisuNetCC.Interfaces;

namespace VisuNetCC.Wizards.Credential.Models;

public class ActionUpdateAutoLogonCredentialModel : ActionCredentialModel
{
    public ActionUpdateAutoLogonCredentialModel(List<int> deviceIds, string actionType, CredentialWizardModel credentialWizardModel)
         : base(deviceIds, actionType, credentialWizardModel) { }

    public override void AddActionSteps(IActionTask task, int deviceId)
    {
        task.Steps.Add(new PreCheckStep(true, true, true, true));
        // ForceMaintenanceMode comes from ActionModelBase; the change and profile actions pass the
        // same flag.
        task.Steps.Add(new EnterMaintenanceModeActionStep(ForceMaintenanceMode));
        task.Steps.Add(new UpdateAutoLogonStep(CredentialWizardModel));
        task.Steps.Add(new LeaveMaintenanceModeActionStep());
    }
}
