/*
 * Describes what an auto-run script wizard view model exposes: the wrapped scripts, the chosen
 * auto-run type and the factory-reset action model.
 */
using System.Collections.Generic;
using DevExpress.Mvvm;
using RMShell.FactoryReset.Shared.Models.AutoRunScriptV2;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC.WizardNavigation.Logic;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Models.FactoryReset;
using VisuNetCC.Wizards.General.Stores;

namespace VisuNetCC.Wizards
{
    internal interface IAutoRunScriptWizardViewModel
    {
        /// <summary>
        /// The property has only a getter, but callers can still add to or remove from the returned
        /// List.
        /// </summary>
        List<AutoRunScriptWrapper> AutoRunScripts { get; }

        AutoRunTypeV2 AutoRunType { get; set; }

        FactoryRestActionModelBase ActionModel { get; set; }
    }
}
