/*
 * Maps version 6.0 of the generic app to its view and view model types; the map is rebuilt on each
 * access.
 */
using System;
using System.Collections.Generic;
using VisuNetCC.Dialogs.App.AppDialogs.GenericApp.v60;
using VisuNetCC.Dialogs.App.Common;

namespace VisuNetCC.Dialogs.App.AppDialogs.GenericApp
{
    public class AppEditDialogInfoFactoryGenericApp : AppEditDialogInfoInfoFactoryBase
    {
        protected override IDictionary<Version, EditAppDialogInfo> Map => new Dictionary<Version, EditAppDialogInfo>
        {
            { new Version(6, 0), new EditAppDialogInfo(typeof(EditGenericAppView60), typeof(EditGenericAppViewModel60)) },
        };
    }
}
