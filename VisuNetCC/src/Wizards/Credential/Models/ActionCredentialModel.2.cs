/*
 * Abstract base for the credential actions: it passes device ids and action type to
 * ActionModelBase and keeps the wizard model for subclasses to hand to their steps.
 */
using System.Collections.Generic;
using VisuNetCC.Wizards.General.Models;

namespace VisuNetCC.Wizards.Credential.Models;

public abstract class ActionCredentialModel : ActionModelBase
{
    protected CredentialWizardModel CredentialWizardModel;

    public ActionCredentialModel(List<int> deviceIds, string actionType, CredentialWizardModel credentialWizardModel)
        : base(deviceIds, actionType)
    {
        CredentialWizardModel = credentialWizardModel;
    }
}
