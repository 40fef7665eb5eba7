/*
 * Defines the communication-update action. Unlike the other credential actions, it overrides task
 * creation to build one OfflineActionTask per device id. Each task holds a precheck with all flags
 * false plus the Shell 6 and Shell 5 communication updates, with no maintenance mode steps.
 */
using System.Collections.Generic;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Wizards.General.Steps.Credential;
using VisuNetCC.Wizards.General.Tasks;

namespace VisuNetCC.Wizards.Credential.Models;

public class ActionUpdateCommunicationCredentialModel : ActionCredentialModel
{
    public ActionUpdateCommunicationCredentialModel(List<int> deviceIds, string actionType, CredentialWizardModel credentialWizardModel)
         : base(deviceIds, actionType, credentialWizardModel) { }

    public override void AddActionSteps(IActionTask task, int deviceId)
    {
        // Offline steps
        task.Steps.Add(new PreCheckStep(false, false, false, false));
        task.Steps.Add(new UpdateShell6CommunicationStep(CredentialWizardModel));
        task.Steps.Add(new UpdateShell5CommunicationStep(CredentialWizardModel));
    }

    /// <summary>
    /// An iterator: each task is built only when the caller enumerates, so every enumeration makes
    /// new tasks, and an empty DeviceIds yields none.
    /// </summary>
    public override IEnumerable<IActionTask> CreateActionTasks()
    {
        foreach (var device in DeviceIds)
        {
            var task = new OfflineActionTask(device);
            // The task gets the model's ActionType before its steps are added.
            task.ActionType = ActionType;
            AddActionSteps(task, device);

            yield return task;
        }
    }
}
