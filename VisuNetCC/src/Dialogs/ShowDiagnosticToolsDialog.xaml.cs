/*
 * Code-behind for a diagnostic log grid. Two handlers show every column listed in the column
 * chooser or hide every visible column, switching parent bands along with them. A context-menu
 * handler copies one log entry to the clipboard as semicolon-separated text.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using VisuNetCC.CommunicationServices.Services;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Extensions;
using VisuNetServiceContracts;
using VisuNetServiceContracts.DataTypes;
using RMShellService = VisuNetCC.CommunicationServices.Services.RMShellService;

namespace VisuNetCC.Dialogs;

/// <summary>
/// Interaction logic for ShowDiagnosticToolsDialog.xaml
/// </summary>
public partial class ShowDiagnosticToolsDialog : UserControl
{
    public ShowDiagnosticToolsDialog()
    {
        InitializeComponent();
    }

    private void SelectAll_OnClick(object sender, RoutedEventArgs e)
    {
        // Columns listed in the column chooser become visible, and each one's band is shown too.
        foreach (var item in TableView.ColumnChooserColumns)
        {
            item.Visible = true;

            if (item.ParentBand != null)
            {
                item.ParentBand.Visible = true;
            }
        }
    }

    private void DeselectAll_OnClick(object sender, RoutedEventArgs e)
    {
        foreach (var item in TableView.VisibleColumns)
        {
            item.Visible = false;

            if (item.ParentBand != null)
            {
                item.ParentBand.Visible = false;
            }
        }
    }

    private void CopyCellDataItem_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
    {
        try
        {
            // The sender is the menu button, whose DataContext holds the grid cell; Row.Row is the
            // log entry. A sender or context of another type throws, and the catch below handles
            // it.
            var selectedLogEntry = ((sender as DevExpress.Xpf.Bars.BarButtonItem).DataContext as DevExpress.Xpf.Grid.GridCellMenuInfo).Row.Row as LogEntryItemCC;

            if (selectedLogEntry == null)
            {
                return;
            }

            // Fields are joined with semicolons in this fixed order.
            Clipboard.SetText($"{selectedLogEntry.Timestamp};{selectedLogEntry.Level};{selectedLogEntry.Logger};{selectedLogEntry.Message};{selectedLogEntry.Exception};{selectedLogEntry.Application};{selectedLogEntry.Domain};{selectedLogEntry.Thread};{selectedLogEntry.Username}");
        }
        catch (Exception ex)
        {
            // Any failure, including one from the clipboard, is logged and the clipboard is left
            // as it was.
            Log.Error(this, "Could not copy row.", ex);
        }
    }
}
