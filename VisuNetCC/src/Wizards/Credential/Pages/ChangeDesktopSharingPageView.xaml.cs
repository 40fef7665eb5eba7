/*
 * Prepares the credential grid for desktop-sharing passwords when the view is built. The device,
 * device-group and new password columns are made visible, and the profile, user-name and
 * old-password columns are removed. Any failure, such as a missing grid, is logged and the page
 * still opens.
 */
using DevExpress.Xpf.Grid;
using System;
using System.Linq;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Wizards.Credential.Pages
{
    /// <summary>
    /// Interaction logic for ChangeDesktopSharingPageView.xaml
    /// </summary>
    public partial class ChangeDesktopSharingPageView
    {
        public ChangeDesktopSharingPageView()
        {
            InitializeComponent();
            SetVisibleColumns();
        }

        private void SetVisibleColumns()
        {
            try
            {
                foreach(var c in listBase.credentials.Columns.Where(x => x.FieldName == "DeviceName" || 
                x.FieldName == "DeviceGroupName" ||
                x.FieldName == "Password"))
                {
                    c.Visible = true;
                }

                // ToList takes a snapshot of the matches first, because removing from Columns
                // while the query is still walking it would throw.
                foreach(var c in listBase.credentials.Columns.Where(x => x.FieldName == "ProfileName" ||
                x.FieldName == "ProfileType" || x.FieldName == "UserName" || x.FieldName == "OldPassword").ToList())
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
