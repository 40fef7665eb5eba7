/*
 * Code-behind that groups the resultShell5 grid by license type name and filters it to assigned
 * version 5.0 licenses once the control is initialized.
 */
using System;
using System.Windows.Controls;

namespace VisuNetCC.Dialogs;

/// <summary>
///     Interaction logic for LicenseManagerAssignShell5.xaml
/// </summary>
public partial class LicenseManagerAssignShell5
{
    public LicenseManagerAssignShell5()
    {
        InitializeComponent();
    }

    private void UserControl_Initialized(object sender, EventArgs e)
    {
        RefreshFilterAndGroup();
    }

    private void RefreshFilterAndGroup()
    {
        this.resultShell5.ClearGrouping();
        this.resultShell5.GroupBy(nameof(DataTypes.LicenseItems.LicenseManagerItem.LicenseTypeName), false);
        // Keeps only rows whose LicenseType is neither null nor empty, whose LicenseVersion is
        // exactly the text '5.0' and whose AssignedDeviceId is 1 or more.
        this.resultShell5.FilterString = $"[{nameof(DataTypes.LicenseItems.LicenseManagerItem.LicenseType)}] IS NOT NULL AND [{nameof(DataTypes.LicenseItems.LicenseManagerItem.LicenseType)}] != '' AND [{nameof(DataTypes.LicenseItems.LicenseManagerItem.LicenseVersion)}] == '5.0' AND [{nameof(DataTypes.LicenseItems.LicenseManagerItem.AssignedDeviceId)}] >= 1";
    }
}
