/*
 * Defines the auto-logon-only action, which appends four steps per device. Its single credential
 * step, UpdateAutoLogonStep, sits between entering and leaving maintenance mode.
 */
using System.Collections.Generic;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Steps.Credential;
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Wizards.General.Tasks;

namespace VisuNetCC.Wizards.Credential.Models
{
    public class ActionUpdateAutoLogonCredentialModel : ActionCredentialModel
    {
        #region Constructors

        public ActionUpdateAutoLogonCredentialModel(List<int> deviceIds, string actionType, CredentialWizardModel credentialWizardModel)
            :base(deviceIds, actionType, credentialWizardModel)
        {
            
        }

        #endregion

        #region Methods

        public override void AddActionSteps(IActionTask task, int deviceId)
        {
            task.Steps.Add(new PreCheckStep(true, true, true, true));
            // ForceMaintenanceMode is inherited and read while this step is built, so it must be
            // set before AddActionSteps runs.
            task.Steps.Add(new EnterMaintenanceModeActionStep(ForceMaintenanceMode));
            task.Steps.Add(new UpdateAutoLogonStep(CredentialWizardModel));
            task.Steps.Add(new LeaveMaintenanceModeActionStep());
        }

        #endregion
    }
}
