/*
 * Base for per-app factories that look up editor dialog info by app version, ignoring build and
 * revision.
 */
using System;
using System.Collections.Generic;
using VisuNetCC.Dialogs.App.Common;

namespace VisuNetCC.Dialogs.App
{
    public abstract class AppEditDialogInfoInfoFactoryBase : IAppEditDialogInfoFactory
    {
        protected virtual IDictionary<Version, EditAppDialogInfo> Map { get; }

        public EditAppDialogInfo GetDialogInfoAppItem(Version appAssemblyVersion)
        {
            return Map[new Version(appAssemblyVersion.Major, appAssemblyVersion.Minor)];
        }
    }
}
