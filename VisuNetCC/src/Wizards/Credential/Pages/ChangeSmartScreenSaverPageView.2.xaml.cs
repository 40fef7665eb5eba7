/*
 * Adjusts a shared credential grid for the smart screen saver page. It shows only the device name,
 * device group name and password columns and removes the profile name, profile type, user name and
 * old password columns. Any exception while changing the columns is logged, not rethrown, so the
 * view is still built.
 */
using System;
using System.Linq;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using RMShell.FactoryReset.Shared.Classes;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Wizards.Credential.Pages
{
    /// <summary>
    /// Interaction logic for ChangeSmartScreenSaverPageView.xaml
    /// </summary>
    public partial class ChangeSmartScreenSaverPageView : System.Windows.Controls.UserControl
    {
        public ChangeSmartScreenSaverPageView()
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
                foreach (var column in listBase.credentials.Columns.Where(x => x.FieldName == "DeviceName" || x.FieldName == "DeviceGroupName" || x.FieldName == "Password"))
                {
                    column.Visible = true;
                }

                // UserName is removed here, so this page asks only for a password. ToList takes a
                // copy so the removal is safe during the loop.
                foreach (var column in listBase.credentials.Columns.Where(x => x.FieldName == "ProfileName"
                                                                   || x.FieldName == "ProfileType"
                                                                   || x.FieldName == "UserName"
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
