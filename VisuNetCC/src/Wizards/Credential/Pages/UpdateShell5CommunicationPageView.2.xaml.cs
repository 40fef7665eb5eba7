/*
 * Tailors the credentials grid inside listBase for the Shell5 communication update page, using the
 * same columns as the auto-logon page. Device, group, user name and password are shown, while the
 * profile and old-password columns are deleted.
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
    /// Interaction logic for UpdateShell5CommunicationPageView.xaml
    /// </summary>
    public partial class UpdateShell5CommunicationPageView : UserControl
    {
        public UpdateShell5CommunicationPageView()
        {
            InitializeComponent();
            SetVisibleColumns();
        }

        private void SetVisibleColumns()
        {
            try
            {
                foreach (DevExpress.Xpf.Grid.GridColumn item in listBase.credentials.Columns.Where(x => x.FieldName == "DeviceName" || x.FieldName == "DeviceGroupName" ||
                        x.FieldName == "UserName" || x.FieldName == "Password"))
                    item.Visible = true;
                // Removing these columns takes them out of the grid entirely rather than hiding
                // them; ToList snapshots them first so the collection is not modified
                // mid-enumeration.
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
