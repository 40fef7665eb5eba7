/*
 * Builds the ordered step list that a change-credential action runs for one device. The task first
 * gets prechecks and maintenance mode entry, then the role, desktop sharing, screen saver and
 * factory reset changes and an upload. It then gets the local user and auto-logon updates and
 * leaves maintenance mode. The Shell 6 and Shell 5 communication updates come last. The change
 * steps all receive the same CredentialWizardModel held by the base class.
 */
using System.Collections.Generic;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Wizards.General.Steps.Credential;
using VisuNetCC.Wizards.General.Tasks;

namespace VisuNetCC.Wizards.Credential.Models;

public class ActionChangeCredentialModel : ActionCredentialModel
{
    public ActionChangeCredentialModel(List<int> deviceIds, string actionType, CredentialWizardModel credentialWizardModel)
     : base(deviceIds, actionType, credentialWizardModel)
    {
    }

    /// <summary>
    /// Appends to whatever task.Steps already holds, so the steps keep exactly this order after any
    /// existing entries.
    /// </summary>
    public override void AddActionSteps(IActionTask task, int deviceId)
    {
        task.Steps.Add(new PreCheckStep(true, true, true, true));
        task.Steps.Add(new EnterMaintenanceModeActionStep(ForceMaintenanceMode));

        task.Steps.Add(new ChangeLocalUserRoleStep(CredentialWizardModel));
        task.Steps.Add(new ChangeDesktopSharingStep(CredentialWizardModel));
        task.Steps.Add(new ChangeSmartScreenSaverStep(CredentialWizardModel));
        task.Steps.Add(new ChangeFactoryResetStep(CredentialWizardModel));
        // UploadStep takes no wizard model; it sits after the four setting changes and before the
        // local user and auto-logon steps.
        task.Steps.Add(new UploadStep());

        task.Steps.Add(new ChangeLocalUserStep(CredentialWizardModel));
        task.Steps.Add(new UpdateAutoLogonStep(CredentialWizardModel));
        task.Steps.Add(new LeaveMaintenanceModeActionStep());

        // After all other changes were applied, we can finally update the Shell5/6 communication. Otherwise we would necessarily have to restart the device again after other services have been updated!
        task.Steps.Add(new UpdateShell6CommunicationStep(CredentialWizardModel));
        // Shell 6 is updated before Shell 5; both come after LeaveMaintenanceModeActionStep.
        task.Steps.Add(new UpdateShell5CommunicationStep(CredentialWizardModel));
    }
}
