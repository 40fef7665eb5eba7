/*
 * Code-behind for a dialog that previews, prints and exports a data grid and lets the user show or
 * hide all of its columns. The preview wraps the grid's view in an A4 landscape printable link.
 * That link's footer uses a resource template bound to the dialog's data context. The XLSX and CSV
 * exports first ask for a target file. The preview and export handlers log any exception and show
 * a message box instead of rethrowing it.
 */
using DevExpress.Mvvm;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Dialogs;

/// <summary>
///     Interaction logic for ExportDataDialog.xaml
/// </summary>
public partial class ExportDataDialog : UserControl
{
    public ExportDataDialog()
    {
        InitializeComponent();
    }

    private void PreviewGrid(object sender, RoutedEventArgs e)
    {
        try
        {
            // The cast throws if the view does not implement IPrintableControl, and like any
            // failure here that ends in the catch block below.
            var link = new PrintableControlLink((IPrintableControl)exportGrid.View)
            {
                PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4,
                Landscape = true,
                PageFooterData = DataContext,
                PageFooterTemplate = (DataTemplate)Resources["pageFooterTemplate"]
            };

            // The owner is the single active window, or null when no window is active; more than
            // one active window makes SingleOrDefault throw, which the catch block handles.
            var owner = Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive);
            link.ShowPrintPreview(owner);
        }
        catch (Exception exception)
        {
            Log.Error(this, "Could not start print preview.", exception);
            MessageBox.Show("Could not start print preview. See Log for more information.", "Error on print preview");
        }
    }

    private void ExportToXlsx(object sender, RoutedEventArgs e)
    {
        try
        {
            // Export runs only when the user confirms the dialog and a file was chosen, so
            // cancelling writes nothing.
            if (ExportXlsxFileDialog.ShowDialog() && ExportXlsxFileDialog.File is not null)
            {
                TableView.ExportToXlsx(ExportXlsxFileDialog.File.GetFullName());
            }
        }
        catch (Exception exception)
        {
            Log.Error(this, "Could not export data to xlsx.", exception);
            MessageBox.Show("Could not export data to xlsx. See Log for more information.", "Error on export");
        }
    }

    private void ExportToCsv(object sender, RoutedEventArgs e)
    {
        try
        {
            if (ExportCsvFileDialog.ShowDialog() && ExportCsvFileDialog.File is not null)
            {
                TableView.ExportToCsv(ExportCsvFileDialog.File.GetFullName());
            }
        }
        catch (Exception exception)
        {
            Log.Error(this, "Could not export data to csv.", exception);
            MessageBox.Show("Could not export data to csv. See Log for more information.", "Error on export");
        }
    }

    private void SelectAll_OnClick(object sender, RoutedEventArgs e)
    {
        foreach (var columnBase in TableView.ColumnChooserColumns)
        {
            columnBase.Visible = true;

            // The parent band is shown too, so a column inside a hidden band also becomes visible.
            if (columnBase.ParentBand is not null)
                columnBase.ParentBand.Visible = true;
        }
    }

    private void DeselectAll_OnClick(object sender, RoutedEventArgs e)
    {
        foreach (var columnBase in TableView.VisibleColumns)
        {
            columnBase.Visible = false;

            if (columnBase.ParentBand is not null)
                columnBase.ParentBand.Visible = false;
        }
    }
}
