/*
 * Tailors the credentials grid inside listBase for the auto-logon update page. Once the markup
 * loads, the constructor shows the device, device group, user name and password columns and
 * deletes the profile and old-password columns, logging any failure instead of throwing.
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
    /// Interaction logic for UpdateAutoLogonPageView.xaml
    /// </summary>
    public partial class UpdateAutoLogonPageView : UserControl
    {
        public UpdateAutoLogonPageView()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because listBase and its grid exist only once
            // the markup is loaded.
            SetVisibleColumns();
        }

        private void SetVisibleColumns()
        {
            try
            {
                foreach (DevExpress.Xpf.Grid.GridColumn item in listBase.credentials.Columns.Where(x => x.FieldName == "DeviceName" || x.FieldName == "DeviceGroupName" ||
                        x.FieldName == "UserName" || x.FieldName == "Password"))
                    item.Visible = true;
                // ToList copies the matches first, so columns are not removed from the collection
                // while it is still being enumerated; a field name with no matching column is
                // skipped.
                foreach (DevExpress.Xpf.Grid.GridColumn item in listBase.credentials.Columns.Where(x => x.FieldName == "ProfileName" || x.FieldName == "ProfileType" ||
                        x.FieldName == "OldPassword").ToList())
                    listBase.credentials.Columns.Remove(item);
            }
            catch (Exception ex)
            {
                Log.Error(this, "Exception inside view.", ex);
            }
        }
    }
}
