/*
 * Tailors the Shell6 communication page's credential grid once the XAML has loaded. It shows the
 * device, group, user and password columns and removes the profile and old-password columns.
 * Exceptions are logged instead of thrown, so construction never fails here.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Wizards.Credential.Pages
{
    public partial class UpdateShell6CommunicationPageView : UserControl
    {
        public UpdateShell6CommunicationPageView()
        {
            InitializeComponent();
            // Runs after InitializeComponent because listBase does not exist before it.
            SetVisibleColumns();
        }

        private void SetVisibleColumns()
        {
            try
            {
                //Show the needed columns
                var allowedFieldName = new[] { "DeviceName", "DeviceGroupName", "UserName", "Password" };
                var columnsToShow = listBase.credentials.Columns.Where(x => allowedFieldName.Contains(x.FieldName));
                foreach (var col in columnsToShow)
                    col.Visible = true;

                //delete unneeded columns
                var notAllowedFieldName = new[] { "ProfileName", "ProfileType", "OldPassword" };
                // The matches are copied into a list first, because removing from Columns while
                // enumerating it would break the query. Field names must match exactly.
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
