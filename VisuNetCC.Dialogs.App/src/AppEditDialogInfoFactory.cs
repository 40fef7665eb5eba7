/*
 * Entry point that picks the editor for an app item. It first chooses a per-type factory by the
 * item's runtime type. It then parses the referenced app's assembly version and lets that factory
 * choose the view and view model. Null input, an unmapped type or an unparsable version are logged
 * and raise an exception before any factory is called.
 */
using System;
using System.Collections.Generic;
using VisuNetCC.Dialogs.App.AppDialogs.GenericApp;
using VisuNetCC.Dialogs.App.Common;
using VisuNetCC.Dialogs.Shared.Exceptions;
using VisuNetCC.Infrastructure;
using VisuNetCC.Views.RMDevices.DataTypes;

namespace VisuNetCC.Dialogs.App
{
    public static class AppEditDialogInfoFactory
    {
        /// <summary>
        /// Keyed by exact runtime type, so a subclass of AppItemGeneric finds no factory.
        /// </summary>
        private static readonly IDictionary<Type, IAppEditDialogInfoFactory> AppTypeToFactoryMapping = new Dictionary<Type, IAppEditDialogInfoFactory>
        {
            { typeof(AppItemGeneric), new AppEditDialogInfoFactoryGenericApp() },
        };

        public static EditAppDialogInfo GetDialogTypeAndViewModelForAppItem(AppItem app)
        {
            if (app == null)
            {
                throw new ArgumentNullException(nameof(app), @"The App Information is null.");
            }

            if (!AppTypeToFactoryMapping.ContainsKey(app.GetType()))
            {
                Log.Warn(typeof(AppEditDialogInfoFactory), "Could not find the editor factory for this app.");
                throw new EditDialogException("Could not find the editor factory for this app.");
            }

            if (!Version.TryParse(app.ReferencedApp?.AssemblyVersion, out var appAssemblyVersion))
            {
                Log.Warn(typeof(AppEditDialogInfoFactory), "Could not parse assembly version: " + app.ReferencedApp?.AssemblyVersion);
                throw new EditDialogException("Could not parse assembly version: " + app.ReferencedApp?.AssemblyVersion);
            }

            // The chosen factory then reduces the parsed version to major.minor.
            return AppTypeToFactoryMapping[app.GetType()].GetDialogInfoAppItem(appAssemblyVersion);
        }
    }
}
