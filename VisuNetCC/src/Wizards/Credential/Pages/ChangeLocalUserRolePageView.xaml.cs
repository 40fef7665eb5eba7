/*
 * Code-behind for the local user role page. Right after the XAML loads, it changes the shared
 * credential grid in place. Device name, device group, user name and password columns are made
 * visible. Profile and old-password columns are removed. Any failure is logged and not rethrown.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Wizards.Credential.Pages;

public partial class ChangeLocalUserRolePageView : UserControl
{
    public ChangeLocalUserRolePageView()
    {
        InitializeComponent();
        SetVisibleColumns();
    }

    private void SetVisibleColumns()
    {
        try
        {
            //Show all necessary Columns
            foreach (var colum in listBase.credentials.Columns.Where(x => x.FieldName == "DeviceName" || x.FieldName == "DeviceGroupName" || x.FieldName == "UserName" || x.FieldName == "Password"))
            {
                colum.Visible = true;
            }

            // Remove unnecessary columns
            foreach (var colum in listBase.credentials.Columns.Where(x => x.FieldName == "ProfileName" || x.FieldName == "ProfileType" || x.FieldName == "OldPassword").ToList())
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
