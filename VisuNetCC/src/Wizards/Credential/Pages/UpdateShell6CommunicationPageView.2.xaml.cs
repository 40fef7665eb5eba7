/*
 * Tailors the credentials grid inside listBase for the Shell6 communication update page; its
 * column handling matches the Shell5 page step for step.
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
    /// Interaction logic for UpdateShell6CommunicationPageView.xaml
    /// </summary>
    public partial class UpdateShell6CommunicationPageView : UserControl
    {
        public UpdateShell6CommunicationPageView()
        {
            InitializeComponent();
            SetVisibleColumns();
        }

        private void SetVisibleColumns()
        {
            try
            {
                // Only Visible is set here, so columns outside both lists keep whatever visibility
                // the markup gave them.
                foreach (DevExpress.Xpf.Grid.GridColumn item in listBase.credentials.Columns.Where(x => x.FieldName == "DeviceName" || x.FieldName == "DeviceGroupName" ||
                        x.FieldName == "UserName" || x.FieldName == "Password"))
                    item.Visible = true;
                foreach (DevExpress.Xpf.Grid.GridColumn item in listBase.credentials.Columns.Where(x => x.FieldName == "ProfileName" || x.FieldName == "ProfileType" ||
                        x.FieldName == "OldPassword").ToList())
                    listBase.credentials.Columns.Remove(item);
            }
            catch (Exception ex)
            {
                // Any exception is logged against this view and swallowed, so the constructor
                // finishes normally.
                Log.Error(this, "Exception inside view.", ex);
            }
        }
    }
}
