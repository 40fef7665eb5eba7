/*
 * Adjusts a shared credential grid for the local user role page. After the XAML loads, it shows
 * the device name, device group name, user name and password columns and removes the profile name,
 * profile type and old password columns. Any exception while changing the columns is logged, not
 * rethrown, so the view is still built.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using RMShell.FactoryReset.Shared.Classes;
using System;
using System.Linq;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Wizards.Credential.Pages
{
    /// <summary>
    /// Interaction logic for ChangeLocalUserRolePageView.xaml
    /// </summary>
    public partial class ChangeLocalUserRolePageView : System.Windows.Controls.UserControl
    {
        public ChangeLocalUserRolePageView()
        {
            InitializeComponent();

            // This must run after InitializeComponent, because listBase and its grid exist only
            // once the markup is loaded.
            SetVisibleColumns();
        }

        private void SetVisibleColumns()
        {
            try
            {
                foreach (var column in listBase.credentials.Columns.Where(x => x.FieldName == "DeviceName" || x.FieldName == "DeviceGroupName" || x.FieldName == "UserName" || x.FieldName == "Password"))
                {
                    column.Visible = true;
                }

                // ToList copies the matches first, so removing columns does not change the
                // collection while it is being enumerated.
                foreach (var column in listBase.credentials.Columns.Where(x => x.FieldName == "ProfileName"
                                                                   || x.FieldName == "ProfileType"
                                                                   || x.FieldName == "OldPassword").ToList())
                {
                    listBase.credentials.Columns.Remove(column);
                }
            }
            catch (Exception e)
            {
                Log.Error(this, "Exception inside view.", e);
            }
        }
    }
}
