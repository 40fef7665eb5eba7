using System.Collections.Generic;
using VisuNetCC.Wizards.General.Models;

namespace VisuNetCC.Wizards.Credential.Models
{
    public abstract class ActionCredentialModel : ActionModelBase
    {
        ///<summary> Credential Wizard Model. Needed to determine what should be done. </summary>
        protected CredentialWizardModel CredentialWizardModel;

        ///<inheritdoc></inheritdoc>
        public ActionCredentialModel(List<int> deviceIds, string actionType, CredentialWizardModel credentialWizardModel)
            : base(deviceIds, actionType)
        {
            // This is passed unchanged to every credential step this class's subclasses create, so
            // each step gets the wizard's selections.
            CredentialWizardModel = credentialWizardModel;
        }
    }
}
