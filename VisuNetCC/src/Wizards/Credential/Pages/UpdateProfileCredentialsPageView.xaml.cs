/*
 * Adjusts the profile page's credential grid after the XAML is built. Profile name and type are
 * shown along with device, group, user and password, and rows are grouped by user name and profile
 * type. Only the old-password column is removed, and errors are logged and swallowed.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Wizards.Credential.Pages
{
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
                //Show the needed columns
                var allowedFieldName = new[] { "DeviceName", "DeviceGroupName", "ProfileName", "ProfileType", "UserName", "Password" };
                var columnsToShow = listBase.credentials.Columns.Where(x => allowedFieldName.Contains(x.FieldName));
                foreach (var col in columnsToShow)
                    col.Visible = true;

                //Grouping
                listBase.credentials.GroupBy("UserName", false);
                // Grouping is applied by field name before any column is removed, and both grouped
                // fields are among the columns shown above.
                listBase.credentials.GroupBy("ProfileType", true);

                //delete unneeded columns
                var notAllowedFieldName = new[] { "OldPassword" };
                // ToList copies the matches first, because removing from Columns while enumerating
                // it would break the enumeration.
                var removeColumns = listBase.credentials.Columns.Where(x => notAllowedFieldName.Contains(x.FieldName)).ToList();
                foreach (var col in removeColumns)
                    listBase.credentials.Columns.Remove(col);
            }
            catch (Exception ex)
            {
                Log.Error(this, "Exception inside view.", ex);
            }
        }
    }
}
