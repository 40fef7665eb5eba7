/*
 * Sets up the credential grid in listBase for this page. The device name, device group name and
 * password columns are made visible. The profile name, profile type, user name and old password
 * columns are removed, so they cannot be shown again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Wizards.Credential.Pages
{
    /// <summary>
    /// Interaktionslogik für ChangeFactoryResetPageView.xaml
    /// </summary>
    public partial class ChangeFactoryResetPageView : UserControl
    {
        #region C'Tor

        public ChangeFactoryResetPageView()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which is where listBase and its grid are
            // created.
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

                foreach (var column in listBase.credentials.Columns.Where(x => x.FieldName == "ProfileName" || x.FieldName == "ProfileType" || x.FieldName == "UserName" || x.FieldName == "OldPassword").ToList())
                {
                    listBase.credentials.Columns.Remove(column);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and construction goes on, which can leave the columns only
                // partly configured.
                Log.Error(this, "Exception inside view.", ex);
            }
        }

        #endregion
    }
}
