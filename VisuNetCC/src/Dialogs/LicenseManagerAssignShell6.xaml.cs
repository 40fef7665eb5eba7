/*
 * Code-behind that groups the resultShell6 grid by license type name and filters it to assigned
 * version 6.0 licenses once the control is initialized.
 */
using System;
using System.Windows.Controls;

namespace VisuNetCC.Dialogs;

/// <summary>
///     Interaction logic for LicenseManagerAssignShell6.xaml
/// </summary>
public partial class LicenseManagerAssignShell6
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
        this.resultShell6.ClearGrouping();
        this.resultShell6.GroupBy(nameof(DataTypes.LicenseItems.LicenseManagerItem.LicenseTypeName), false);
        // Keeps only rows whose LicenseType is neither null nor empty, whose LicenseVersion is
        // exactly the text '6.0' and whose AssignedDeviceId is 1 or more.
        this.resultShell6.FilterString = $"[{nameof(DataTypes.LicenseItems.LicenseManagerItem.LicenseType)}] IS NOT NULL AND [{nameof(DataTypes.LicenseItems.LicenseManagerItem.LicenseType)}] != '' AND [{nameof(DataTypes.LicenseItems.LicenseManagerItem.LicenseVersion)}] == '6.0' AND [{nameof(DataTypes.LicenseItems.LicenseManagerItem.AssignedDeviceId)}] >= 1";
    }
}
