/*
 * Defines the profile-credential action. Each device task gets a precheck, maintenance mode entry,
 * the profile credential update from the wizard model, an upload, and leaving maintenance mode.
 */
using System.Collections.Generic;
using VisuNetCC.Wizards.General.Steps.Credential;
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Wizards.General.Tasks;
using VisuNetCC.Interfaces;

namespace VisuNetCC.Wizards.Credential.Models;

public class ActionUpdateProfileCredentialModel : ActionCredentialModel
{
    public ActionUpdateProfileCredentialModel(List<int> deviceIds, string actionType, CredentialWizardModel credentialWizardModel)
         : base(deviceIds, actionType, credentialWizardModel) { }

    public override void AddActionSteps(IActionTask task, int deviceId)
    {
        task.Steps.Add(new PreCheckStep(true, true, true, true));
        task.Steps.Add(new EnterMaintenanceModeActionStep(ForceMaintenanceMode));
        task.Steps.Add(new UpdateProfileCredentialsStep(CredentialWizardModel));
        // As in the change action, UploadStep comes after the step that changes settings and
        // before maintenance mode is left.
        task.Steps.Add(new UploadStep());
        task.Steps.Add(new LeaveMaintenanceModeActionStep());
    }
}
