/*
 * Adjusts the credential grid in listBase when the view is built. The device name, device group
 * name and password columns are shown. The profile, user name and old password columns are removed
 * from the grid entirely.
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
    /// Interaktionslogik für ChangeDesktopSharingPageView.xaml
    /// </summary>
    public partial class ChangeDesktopSharingPageView : UserControl
    {
        #region C'Tor
        public ChangeDesktopSharingPageView()
        {
            InitializeComponent();
            // This runs after InitializeComponent because listBase is only assigned once the XAML
            // content has loaded.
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

                // ToList takes a snapshot of the matching columns first, because removing columns
                // while enumerating the live collection would throw.
                foreach (var column in listBase.credentials.Columns.Where(x => x.FieldName == "ProfileName" || x.FieldName == "ProfileType" || x.FieldName == "UserName" || x.FieldName == "OldPassword").ToList())
                {
                    listBase.credentials.Columns.Remove(column);
                }
            }
            catch (Exception ex)
            {
                Log.Error(this, "Exception inside view.", ex);
            }
        }

        #endregion
    }
}
