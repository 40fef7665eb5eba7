/*
 * Prepares the credential grid for local-user passwords. The device, device group, user name, old
 * password and new password columns are shown, and only the profile name and profile type columns
 * are removed. After the columns are set, rows are grouped by DeviceName. Any failure while
 * adjusting the columns is logged and the page still opens.
 */
using DevExpress.Xpf.Grid;
using System;
using System.Linq;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Wizards.Credential.Pages
{
    /// <summary>
    /// Interaction logic for ChangeLocalUserPageView.xaml
    /// </summary>
    public partial class ChangeLocalUserPageView
    {
        public ChangeLocalUserPageView()
        {
            InitializeComponent();
            SetVisibleColumns();
            // The null-conditional calls skip grouping quietly if the grid is missing.
            // ClearGrouping runs first so that DeviceName becomes the only grouping.
            listBase?.credentials?.ClearGrouping();
            listBase?.credentials?.GroupBy("DeviceName");
        }

        private void SetVisibleColumns()
        {
            try
            {
                foreach (var c in listBase.credentials.Columns.Where(x => x.FieldName == "DeviceName" ||
                x.FieldName == "DeviceGroupName" || x.FieldName == "UserName" || x.FieldName == "OldPassword" ||
                x.FieldName == "Password"))
                {
                    c.Visible = true;
                }

                foreach(var c in listBase.credentials.Columns.Where(x => x.FieldName == "ProfileName" || 
                x.FieldName == "ProfileType").ToList())
                {
                    listBase.credentials.Columns.Remove(c);
                }
            }
            catch(Exception e)
            {
                Log.Error(this, "Exception inside view.", e);
            }
        }
    }
}
