/*
 * Internal contract for a wizard view model that exposes a read-only, nullable list of auto-run
 * script wrappers, a settable auto-run type and a nullable, settable action model.
 */
using DevExpress.Mvvm;
using RMShell.FactoryReset.Shared.Models.AutoRunScriptV2;
using System.Collections.Generic;
using VisuNetCC.Infrastructure;
using VisuNetCC.Wizards.General.Models.FactoryReset;

namespace VisuNetCC.Wizards
{
    internal interface IAutoRunScriptWizardViewModel
    {
        List<AutoRunScriptWrapper>? AutoRunScripts { get; }
        AutoRunTypeV2 AutoRunType { get; set; }
        FactoryRestActionModelBase? ActionModel { get; set; }
    }
}
