/*
 * Contract for turning an app assembly version into editor dialog info.
 */
using System;
using VisuNetCC.Dialogs.App.Common;

namespace VisuNetCC.Dialogs.App
{
    public interface IAppEditDialogInfoFactory
    {
        EditAppDialogInfo GetDialogInfoAppItem(Version appAssemblyVersion);
    }
}
