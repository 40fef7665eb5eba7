/*
 * Prepares the credential grid in listBase for changing local users. The device, device group,
 * user name, old password and password columns are shown, and the two profile columns are removed.
 * The rows are then grouped by device name.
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
    /// Interaktionslogik für ChangeLocalUserPageView.xaml
    /// </summary>
    public partial class ChangeLocalUserPageView : UserControl
    {
        #region C'Tor
        public ChangeLocalUserPageView()
        {
            InitializeComponent();
            SetVisibleColumns();
            
            // Existing grouping is cleared first so that DeviceName becomes the only grouping. The
            // null-conditional calls skip both steps if listBase or its grid is null, and they run
            // outside the try block below.
            listBase?.credentials?.ClearGrouping();
            listBase?.credentials?.GroupBy("DeviceName", false);
        }

        private void SetVisibleColumns()
        {
            try
            {
                foreach (var column in listBase.credentials.Columns.Where(x => x.FieldName == "DeviceName"
                    || x.FieldName == "DeviceGroupName"
                    || x.FieldName == "UserName"
                    || x.FieldName == "OldPassword"
                    || x.FieldName == "Password"))
                {
                    column.Visible = true;
                }

                // Removal works on a ToList snapshot, since changing the collection being
                // enumerated would throw.
                foreach (var column in listBase.credentials.Columns.Where(x => x.FieldName == "ProfileName"
                    || x.FieldName == "ProfileType").ToList())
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
