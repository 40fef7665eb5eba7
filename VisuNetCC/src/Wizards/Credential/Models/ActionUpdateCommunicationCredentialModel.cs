/*
 * Defines the communication-credential action. It differs from the other credential actions in two
 * ways: its own CreateActionTasks wraps each device in an OfflineActionTask, and its steps never
 * enter maintenance mode. Each task gets a pre-check with all flags off, then the Shell6 and
 * Shell5 communication updates.
 */
using System.Collections.Generic;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Steps.Credential;
using VisuNetCC.Wizards.General.Tasks;
using VisuNetCC.Wizards.General.Steps;

namespace VisuNetCC.Wizards.Credential.Models
{
    public class ActionUpdateCommunicationCredentialModel : ActionCredentialModel
    {
        #region Constructors

        public ActionUpdateCommunicationCredentialModel(List<int> deviceIds, string actionType, CredentialWizardModel credentialWizardModel)
            : base(deviceIds, actionType, credentialWizardModel)
        {

        }

        #endregion

        #region Methods

        public override void AddActionSteps(IActionTask task, int deviceId)
        {
            task.Steps.Add(new PreCheckStep(false, false, false, false));
            task.Steps.Add(new UpdateShell6CommunicationStep(CredentialWizardModel));
            task.Steps.Add(new UpdateShell5CommunicationStep(CredentialWizardModel));
        }

        /// <summary>
        /// This is an iterator, so no task is built until the result is enumerated, and each
        /// enumeration builds fresh tasks. An empty DeviceIds yields nothing, and every device gets
        /// its own task with ActionType copied from this model.
        /// </summary>
        public override IEnumerable<IActionTask> CreateActionTasks()
        {
            foreach (var deviceId in DeviceIds)
            {
                var task = new OfflineActionTask(deviceId);
                task.ActionType = ActionType;
                AddActionSteps(task, deviceId);
                yield return task;
            }
        }

        #endregion
    }
}
