/*
 * Builds the step sequence for the full credential change on one device by appending steps to the
 * task's Steps list in a fixed order. The shared CredentialWizardModel from the base class goes to
 * every Change and Update step. The pre-check, upload and leave steps take no wizard data, and the
 * enter step takes only ForceMaintenanceMode.
 */
using System.Collections.Generic;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Wizards.General.Steps.Credential;
using VisuNetCC.Wizards.General.Tasks;

namespace VisuNetCC.Wizards.Credential.Models
{
    public class ActionChangeCredentialModel : ActionCredentialModel
    {
        #region Constructors

        public ActionChangeCredentialModel(List<int> deviceIds, string actionType, CredentialWizardModel credentialWizardModel)
            : base(deviceIds, actionType, credentialWizardModel)
        {
        }

        #endregion

        #region Methods

        public override void AddActionSteps(IActionTask task, int deviceId)
        {
            // Steps are appended in this order. The role, desktop sharing, screen saver and
            // factory reset changes come before UploadStep, and the local user and auto-logon
            // updates come after it.
            task.Steps.Add(new PreCheckStep(true, true, true, true));
            task.Steps.Add(new EnterMaintenanceModeActionStep(ForceMaintenanceMode));

            task.Steps.Add(new ChangeLocalUserRoleStep(CredentialWizardModel));

            task.Steps.Add(new ChangeDesktopSharingStep(CredentialWizardModel));
            task.Steps.Add(new ChangeSmartScreenSaverStep(CredentialWizardModel));
            task.Steps.Add(new ChangeFactoryResetStep(CredentialWizardModel));
            task.Steps.Add(new UploadStep());

            task.Steps.Add(new ChangeLocalUserStep(CredentialWizardModel));
            task.Steps.Add(new UpdateAutoLogonStep(CredentialWizardModel));
            // Both communication updates are appended after LeaveMaintenanceModeActionStep, so
            // they sit outside the maintenance bracket opened above.
            task.Steps.Add(new LeaveMaintenanceModeActionStep());
            task.Steps.Add(new UpdateShell6CommunicationStep(CredentialWizardModel));
            task.Steps.Add(new UpdateShell5CommunicationStep(CredentialWizardModel));
        }

        #endregion
    }
}
