/*
 * Defines the profile-credential action, which appends five steps per device. They are a pre-check
 * with all flags set, entry into maintenance mode, the profile credential update built from the
 * shared wizard model, an upload, and leaving maintenance mode.
 */
using System.Collections.Generic;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Steps.Credential;
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Wizards.General.Tasks;

namespace VisuNetCC.Wizards.Credential.Models
{
    public class ActionUpdateProfileCredentialModel : ActionCredentialModel
    {
        #region Constructors

        public ActionUpdateProfileCredentialModel(List<int> deviceIds, string actionType, CredentialWizardModel credentialWizardModel)
            : base(deviceIds, actionType, credentialWizardModel)
        {
        }

        #endregion

        #region Methods

        public override void AddActionSteps(IActionTask task, int deviceId)
        {
            task.Steps.Add(new PreCheckStep(true, true, true, true));
            task.Steps.Add(new EnterMaintenanceModeActionStep(ForceMaintenanceMode));
            task.Steps.Add(new UpdateProfileCredentialsStep(CredentialWizardModel));
            // UploadStep follows the profile update inside the maintenance bracket, the same
            // ordering the full change action uses for its change steps.
            task.Steps.Add(new UploadStep());
            task.Steps.Add(new LeaveMaintenanceModeActionStep());
        }

        #endregion
    }
}
