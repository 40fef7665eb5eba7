/*
 * Prepares the credential grid for factory-reset passwords when the view is built. The device,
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
    /// Interaction logic for ChangeFactoryResetPageView.xaml
    /// </summary>
    public partial class ChangeFactoryResetPageView
    {
        public ChangeFactoryResetPageView()
        {
            InitializeComponent();
            SetVisibleColumns();
        }

        private void SetVisibleColumns()
        {
            try
            {
                foreach(var c in listBase.credentials.Columns.Where(x => x.FieldName == "DeviceName" ||
                x.FieldName == "DeviceGroupName" || x.FieldName == "Password"))
                {
                    c.Visible = true;
                }

                // The matches are copied with ToList before removal, since changing Columns during
                // the live query would throw.
                foreach(var c in listBase.credentials.Columns.Where(x => x.FieldName == "ProfileName" ||
                x.FieldName == "ProfileType" || x.FieldName == "UserName" || x.FieldName == "OldPassword")
                 .ToList())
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
