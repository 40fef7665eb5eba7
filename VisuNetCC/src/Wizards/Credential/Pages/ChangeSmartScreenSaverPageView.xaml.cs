/*
 * Code-behind for the smart screen saver page, which adjusts the shared grid when it is built.
 * Device name, device group and password stay visible. The profile, user name and old-password
 * columns are removed, since these items have no user. Errors are logged and not rethrown.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Wizards.Credential.Pages;

public partial class ChangeSmartScreenSaverPageView : UserControl
{
    public ChangeSmartScreenSaverPageView()
    {
        InitializeComponent();
        SetVisibleColumns();
    }

    private void SetVisibleColumns()
    {
        try
        {
            //Show all necessary Columns
            foreach (var colum in listBase.credentials.Columns.Where(x => x.FieldName == "DeviceName" || x.FieldName == "DeviceGroupName" || x.FieldName == "Password"))
            {
                colum.Visible = true;
            }

            // Remove unnecessary columns
            foreach (var colum in listBase.credentials.Columns.Where(x => x.FieldName == "ProfileName" || x.FieldName == "ProfileType" || x.FieldName == "UserName" || x.FieldName == "OldPassword").ToList())
            {
                listBase.credentials.Columns.Remove(colum);
            }
        }
        catch (Exception ex)
        {
            Log.Error(this, "Exception inside view.", ex);
        }
    }
}
