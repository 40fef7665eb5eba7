/*
 * Groups and filters the grid resultShell6 once the control is initialized, so it shows only
 * assigned 6.0 licenses.
 */
using DevExpress.Xpf.Grid;
using System;
using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// Interaction logic for LicenseManagerAssignShell6.xaml
    /// </summary>
    public partial class LicenseManagerAssignShell6 : UserControl
    {
        public LicenseManagerAssignShell6()
        {
            InitializeComponent();
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            RefreshFilterAndGroup();
        }

        private void RefreshFilterAndGroup()
        {
            // Clearing first leaves LicenseTypeName as the only grouping column.
            resultShell6.ClearGrouping();
            resultShell6.GroupBy("LicenseTypeName", false);
            // Rows pass only with a non-empty LicenseType, a LicenseVersion of exactly '6.0' and
            // an AssignedDeviceId of at least 1.
            resultShell6.FilterString = $"[LicenseType] IS NOT NULL AND [LicenseType] != '' AND [LicenseVersion] == '6.0' AND [AssignedDeviceId] >= 1";
        }
    }
}
