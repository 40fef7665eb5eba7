/*
 * Tailors the credentials grid inside listBase for the profile-credentials update page. It shows
 * the device, group, profile and login columns, groups rows by user name and then by profile type,
 * and removes only the old-password column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Wizards.Credential.Pages
{
    /// <summary>
    /// Interaction logic for UpdateProfileCredentialsPageView.xaml
    /// </summary>
    public partial class UpdateProfileCredentialsPageView : UserControl
    {
        public UpdateProfileCredentialsPageView()
        {
            InitializeComponent();
            SetVisibleColumns();
        }

        private void SetVisibleColumns()
        {
            try
            {
                foreach (DevExpress.Xpf.Grid.GridColumn item in listBase.credentials.Columns.Where(x => x.FieldName == "DeviceName" || x.FieldName == "DeviceGroupName" ||  x.FieldName == "ProfileName" || x.FieldName == "ProfileType" ||
                        x.FieldName == "UserName" || x.FieldName == "Password"))
                    item.Visible = true;
                // UserName is grouped before ProfileType, so ProfileType forms the inner level
                // under each user name.
                listBase.credentials.GroupBy("UserName");
                listBase.credentials.GroupBy("ProfileType", true);
                // Unlike the other pages, the profile columns stay here and only OldPassword is
                // dropped; ToList snapshots the match before removal.
                foreach (DevExpress.Xpf.Grid.GridColumn item in listBase.credentials.Columns.Where(x => x.FieldName == "OldPassword").ToList())
                    listBase.credentials.Columns.Remove(item);
            }
            catch (Exception ex)
            {
                // Failures are logged, not rethrown, so the page still opens; any steps completed
                // before the exception stay applied.
                Log.Error(this, "Exception inside view.", ex);
            }
        }
    }
}
